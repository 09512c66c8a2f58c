/*
 * Lets a HUD object be dragged over the game screen. A drag starts only after the pointer moves
 * past a threshold along an allowed axis. While dragging, the object follows an offset pointer
 * position, and a UI raycast under that position drives the enter and exit highlights of drop
 * targets. On release, the first drop handler hit receives the drop; if the object is still in the
 * Dragging state afterwards, it tweens back to its original parent. The static draggedObject is
 * how drop handlers such as NewRowDropHandler reach the object being dragged.
 */
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HUDObjectDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler
{
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.@_.GetCurrentGameData().Data.MetaGameInfos.GameEnded || zfMonoBehaviourSingleton<MainGameScreenManager>.@_.DraggingAnimal)
		{
			return;
		}
		this.startMousePosition = Input.mousePosition;
		this.DragState = DragState.TriggerDist;
		HUDObjectDragHandler.draggedObject = this;
		// Closes any highlight still left from a previous drag before the new drag begins.
		if (this.pointerExitHandler != null)
		{
			this.pointerExitHandler.OnPointerExit(new PointerEventData(EventSystem.current));
			this.pointerExitHandler = null;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.@_.GetCurrentGameData().Data.MetaGameInfos.GameEnded || zfMonoBehaviourSingleton<MainGameScreenManager>.@_.DraggingAnimal)
		{
			return;
		}
		if (this.DragState == DragState.TriggerDist)
		{
			Vector3 dragDelta = Input.mousePosition - this.startMousePosition;
			// The horizontal check wins. When |dx| reaches the threshold, the vertical branch is
			// not tried for that event, so a Vertical-only handler starts only while |dx| stays
			// below the threshold. Example: with a threshold of 20, dx 25 and dy 30, a
			// Vertical-only handler does not start.
			if (Math.Abs(dragDelta.x) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist)
			{
				if (this.DragTriggerDir == DragTriggerDir.Both || this.DragTriggerDir == DragTriggerDir.Horizontal)
				{
					this.StartDragging();
					this.DragState = DragState.Dragging;
				}
			}
			else if (Math.Abs(dragDelta.y) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist && (this.DragTriggerDir == DragTriggerDir.Both || this.DragTriggerDir == DragTriggerDir.Vertical))
			{
				this.StartDragging();
				this.DragState = DragState.Dragging;
			}
		}
		else if (this.DragState == DragState.Dragging)
		{
			// The pointer is offset by DragDisplacement as a fraction of the screen size. Example:
			// on a 1000 px wide screen with x = 0.05, the object sits 50 px to the right of the
			// pointer.
			Vector3 pointerPosition = new Vector3(Input.mousePosition.x + Screen.width * zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.x, Input.mousePosition.y + zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.y * Screen.height, Input.mousePosition.z);
			Canvas canvas = zfMonoBehaviourSingleton<zfTransitionQueueManager>.@_.GetComponent<Canvas>();
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
			{
				Vector3 position = pointerPosition;
				// In camera space, the canvas plane distance is used as the depth, so
				// ScreenToWorldPoint lands on the canvas plane.
				position.z = canvas.planeDistance;
				HUDObjectDragHandler.draggedObject.transform.position = Camera.main.ScreenToWorldPoint(position);
			}
			else
			{
				HUDObjectDragHandler.draggedObject.transform.position = pointerPosition;
			}
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = pointerPosition;
			List<RaycastResult> hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, hits);
			bool overEnterHandler = false;
			if (hits.Count > 0)
			{
				foreach (RaycastResult raycastResult in hits)
				{
					IEmptyPointerEnterHandler enterHandler = raycastResult.gameObject.GetComponent<IEmptyPointerEnterHandler>();
					IEmptyPointerExitHandler exitHandler = raycastResult.gameObject.GetComponent<IEmptyPointerExitHandler>();
					if (enterHandler != null)
					{
						overEnterHandler = true;
						// Enter fires only when the hovered target changes, so staying over one
						// target does not retrigger its highlight every frame.
						if (this.pointerExitHandler != exitHandler)
						{
							if (this.pointerExitHandler != null)
							{
								this.pointerExitHandler.OnPointerExit(pointerEventData);
							}
							enterHandler.OnPointerEnter(eventData);
							this.pointerExitHandler = exitHandler;
						}
						break;
					}
				}
			}
			// Hovering no target, or nothing at all, clears the last target's highlight.
			if (!overEnterHandler && this.pointerExitHandler != null)
			{
				this.pointerExitHandler.OnPointerExit(pointerEventData);
				this.pointerExitHandler = null;
			}
		}
	}

	private void StartDragging()
	{
		zfMonoBehaviourSingleton<SpecialBuildingChooserManager>.Instance.Hide();
		zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Drag");
		this.StartParentTransform = base.transform.parent;
		// Reparenting with world position kept stops the object from jumping. Turning off
		// blocksRaycasts lets the raycasts in OnDrag and OnEndDrag hit the targets under the
		// object instead of the object itself.
		base.transform.SetParent(zfMonoBehaviourSingleton<MovementLayerManager>.Instance.transform, true);
		base.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.@_.GetCurrentGameData().Data.MetaGameInfos.GameEnded || zfMonoBehaviourSingleton<MainGameScreenManager>.@_.DraggingAnimal || HUDObjectDragHandler.draggedObject == null)
		{
			return;
		}
		Vector3 pointerPosition = new Vector3(Input.mousePosition.x + Screen.width * zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.x, Input.mousePosition.y + zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.y * Screen.height, Input.mousePosition.z);
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = pointerPosition;
		List<RaycastResult> hits = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, hits);
		if (hits.Count > 0)
		{
			foreach (RaycastResult raycastResult in hits)
			{
				IEmptyDropHandler dropHandler = raycastResult.gameObject.GetComponent<IEmptyDropHandler>();
				if (dropHandler != null)
				{
					// Only the first drop handler found receives the drop.
					dropHandler.OnDrop(eventData);
					break;
				}
			}
		}
		if (this.pointerExitHandler != null)
		{
			this.pointerExitHandler.OnPointerExit(pointerEventData);
			this.pointerExitHandler = null;
		}
		// A drop handler that accepted the object sets it to Waiting, as NewRowDropHandler does,
		// so the return tween is skipped. A drag that never passed the threshold also ends here
		// with the drop sound.
		if (this.DragState == DragState.Dragging)
		{
			Go.to(base.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().position(this.StartParentTransform.position, false).onComplete(delegate(AbstractGoTween tween)
			{
				base.transform.SetParent(this.StartParentTransform);
				this.DragState = DragState.Waiting;
				base.GetComponent<CanvasGroup>().blocksRaycasts = true;
			}));
			return;
		}
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Drop");
		this.DragState = DragState.Waiting;
	}

	public DragTriggerDir DragTriggerDir = DragTriggerDir.None;

	private Vector3 startMousePosition;

	[HideInInspector]
	public DragState DragState;

	/// <summary>
	/// Static, so only one HUD object counts as being dragged at a time; drop handlers read it.
	/// </summary>
	public static HUDObjectDragHandler draggedObject;

	[HideInInspector]
	public Transform StartParentTransform;

	/// <summary>
	/// The exit handler of the target currently highlighted, or null if none is highlighted.
	/// </summary>
	private IEmptyPointerExitHandler pointerExitHandler;
}
