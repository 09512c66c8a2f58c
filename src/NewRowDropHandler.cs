/*
 * Acts as a drop target on one border of the play area for the new-row object. A valid drop clears
 * the HUD, returns the dragged object to the pool and asks NewRowPlacementManager to preview a row
 * in this direction. The empty pointer handlers exist so that HUDObjectDragHandler's raycasts
 * recognise this object as a target.
 */
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.EventSystems;

public class NewRowDropHandler : MonoBehaviour, IEmptyDropHandler, IEmptyPointerEnterHandler, IEmptyPointerExitHandler, IPointerUpHandler, IEventSystemHandler
{
	public void OnDrop(PointerEventData eventData)
	{
		// Only an object in the Dragging state counts, which filters out clicks and drags that
		// never passed the threshold.
		if (HUDObjectDragHandler.draggedObject == null || HUDObjectDragHandler.draggedObject.GetComponent<HUDObjectDragHandler>().DragState != DragState.Dragging)
		{
			return;
		}
		if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionType != InteractionType.NewRow)
		{
			return;
		}
		// In the tutorial only step 61 is accepted, and never in the Top direction; Confirm applies
		// the same rule.
		if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial && (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 61 || this.Direction == BorderDirection.Top))
		{
			return;
		}
		zfMonoBehaviourSingleton<NewRowPlacementManager>.Instance.Clear();
		// The state and blocksRaycasts are reset before despawning, so the pooled object comes
		// back usable. Setting Waiting also makes HUDObjectDragHandler.OnEndDrag skip its return
		// tween.
		HUDObjectDragHandler.draggedObject.DragState = DragState.Waiting;
		HUDObjectDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
		TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);
		zfMonoBehaviourSingleton<NewRowPlacementManager>.@_.TestDirection(this.Direction);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}

	public BorderDirection Direction;
}
