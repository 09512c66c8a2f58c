/*
 * Lets a player drag a stack of animals from a farm field onto a drop target. OnBeginDrag spawns a
 * pooled copy of the stack and keeps it in static fields, so only one drag exists at a time. The
 * per-drag state (DragState, PriorInteractionType, StartParentTransform) lives on the copy's own
 * handler. OnDrag waits until the pointer passes a threshold, then moves the copy and highlights
 * the hovered target. OnEndDrag hands the drop to the first drop handler under the point, asks for
 * the animals to be removed from the source field and despawns the copy. In the tutorial only
 * sheep at step 75 and pigs at step 76 can be dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Assets.Scripts.GameScreen;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// TriggerDist runs from begin until the threshold is passed, Dragging after that, and Waiting once
/// the drag has ended; None is the default.
/// </summary>
public enum DragState { None, TriggerDist, Dragging, Waiting }
/// <summary>
/// Sets which pointer axes may turn a press into a drag. None disables dragging outright.
/// </summary>
public enum DragTriggerDir { None, Horizontal, Vertical, Both }

public class Animal3DDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Read and written on the spawned copy's handler, never on the source's.
	/// </summary>
	[HideInInspector]
	public DragState DragState;

	public DragTriggerDir DragTriggerDir = DragTriggerDir.None;

	public AnimalType AnimalType;

	/// <summary>
	/// Static and so shared by every handler. Set in OnBeginDrag and read by the source's OnDrag
	/// and OnEndDrag; draggedObject is null when no drag is running.
	/// </summary>
	public static GameObject draggedObject;
	public static int dragedamount;
	public static AnimalType dragedanimaltype;

	/// <summary>
	/// Screen-space pointer position at begin; the trigger threshold is measured from it.
	/// </summary>
	private Vector3 startMousePosition;

	public InteractionType PriorInteractionType;
	public Transform StartParentTransform;

	#region IBeginDragHandler implementation

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (GameHolder._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
			return;

		if (MainGameScreenManager._.DraggingAnimal)
			return;

		// deactivate dragging when trigger direction is None
		// this is necessary for the fishing action field..
		//if fish can be taken only back under certain circumstances

		if (AnimalType == AnimalType.Any || DragTriggerDir == DragTriggerDir.None)
			return;

		// Blocks every case except step 75 with a sheep or step 76 with a pig. For example, step
		// 75 with a pig fails both pairs and returns.
		if (MainGameScreenManager._.InTutorial &&
		    ((MainGameScreenManager._.TutorialStep != 75 || AnimalType != AnimalType.Sheep) &&
		     (MainGameScreenManager._.TutorialStep != 76 || AnimalType != AnimalType.Pig)))
			return;

		GameData<Game, Player, Statistics> gamedata = GameHolder._.GetCurrentGameData();
		// The owning field sits two levels up. It must belong to the current player's farm, and
		// that player must be local.
		FarmFieldGO fieldGO = transform.parent.parent.GetComponent<FarmFieldGO>();

		if (!gamedata.Data.Players[gamedata.Data.CurrentPlayer].Farm.FarmFields.ContainsKey(fieldGO.Guid))
			return;

		if (!gamedata.LocalPlayers.Contains(gamedata.Data.CurrentPlayer))
			return;
		
		startMousePosition = Input.mousePosition;

		dragedamount = this.GetComponent<AnimalAmount>().AmountData;

		// An empty stack returns before anything is spawned, so no drag begins.
		if (dragedamount == 0)
			return;

		dragedanimaltype = AnimalType;

		// The copy starts exactly over the source, with the same type, amount, size and unit
		// scale.
		draggedObject = TrashMan.spawn(PrefabHolder._.AnimalAmount, Vector3.zero, default(Quaternion));
		draggedObject.transform.position = transform.position;

		AnimalAmount amountscript = draggedObject.GetComponent<AnimalAmount>();
		amountscript.SetType(AnimalType);
		amountscript.Amount.text = dragedamount.ToString();

		draggedObject.transform.SetParent(MovementLayerManager._.transform);

		draggedObject.GetComponent<RectTransform>().sizeDelta
				= GetComponent<RectTransform>().sizeDelta;

		draggedObject.transform.localScale = new Vector3(1, 1, 1);

		CanvasGroup canvasGroup = draggedObject.GetComponent<CanvasGroup>();

		if (canvasGroup == null)
			canvasGroup = draggedObject.AddComponent<CanvasGroup>();

		// Lets the hover and drop raycasts pass through the copy to the targets under it.
		canvasGroup.blocksRaycasts = false;

		draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.TriggerDist;
		// The mode to restore is the one the drag began in, also for a drag released before it
		// starts.
		draggedObject.GetComponent<Animal3DDragHandler>().PriorInteractionType = MainGameScreenManager.Instance.InteractionType;

		// Clears a highlight this handler may still hold from a previous drag.
		if (pointerExitHandler != null)
		{
			pointerExitHandler.OnPointerExit(new PointerEventData(EventSystem.current));
			pointerExitHandler = null;
		}

	}

	#endregion

	#region IDragHandler implementation

	/// <summary>
	/// The target currently highlighted during the drag, remembered so that a target is entered
	/// only once while it stays under the pointer.
	/// </summary>
	IEmptyPointerExitHandler pointerExitHandler;

	public void OnDrag(PointerEventData eventData)
	{
		if (GameHolder._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
			return;

		if (MainGameScreenManager._.DraggingAnimal)
			return;

		if (draggedObject == null)
			return;

		if (MainGameScreenManager._.InTutorial)
		{
			if ((MainGameScreenManager._.TutorialStep != 75 || AnimalType != AnimalType.Sheep) &&
			    (MainGameScreenManager._.TutorialStep != 76 || AnimalType != AnimalType.Pig))
				return;
		}
		
		// With DragTriggerDist 20, a move of (25, 5) starts a horizontal drag. A move of (10, 10)
		// stays in TriggerDist.
		if (draggedObject.GetComponent<Animal3DDragHandler>().DragState == DragState.TriggerDist)
		{
			Vector3 displacement = Input.mousePosition - startMousePosition;

			if (Math.Abs(displacement.x) >= ParameterHolder.Instance.DragTriggerDist)
			{
				// Since x is checked first, a Vertical-only handler returns while |x| is past the
				// threshold, even if |y| is past it too.
				if (DragTriggerDir != DragTriggerDir.Horizontal && DragTriggerDir != DragTriggerDir.Both)
					return;

				StartDragging();

				draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.Dragging;
			}
			else if (Math.Abs(displacement.y) >= ParameterHolder.Instance.DragTriggerDist)
			{
				if (DragTriggerDir != DragTriggerDir.Vertical && DragTriggerDir != DragTriggerDir.Both)
					return;

				StartDragging();
				
				draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.Dragging;
			}
		}
		else if (draggedObject.GetComponent<Animal3DDragHandler>().DragState == DragState.Dragging)
		{
			// The copy is offset by a fraction of the screen. DragDisplacement (0, 0.05) on a
			// 1080-pixel-high screen puts it 54 pixels above the pointer, so it isn't hidden under
			// the finger.
			Vector3 draggedPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
			                                      Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height,
			                                      Input.mousePosition.z);

			Canvas canvas = zfMonoBehaviourSingleton<zfTransitionQueueManager>._.GetComponent<Canvas>();

			// A camera-space canvas needs world coordinates, so the point is projected at the
			// canvas plane distance.
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
			{
				Vector3 newpos = draggedPosition;
				newpos.z = canvas.planeDistance;
				draggedObject.transform.position = Camera.main.ScreenToWorldPoint (newpos);
			}
			else
				draggedObject.transform.position = draggedPosition;

			EventSystem eS = EventSystem.current;

			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.position = draggedPosition;

			List<RaycastResult> results = new List<RaycastResult>();
			eS.RaycastAll(pointer, results);

			bool found = false;
			if (results.Count > 0)
			{
				// The first hit that has an enter handler wins; hits without one are skipped.
				foreach (RaycastResult rr in results)
				{
					IEmptyPointerEnterHandler pointerEnterHandler
							= rr.gameObject.GetComponent<IEmptyPointerEnterHandler>();

					IEmptyPointerExitHandler exitHandler =
						rr.gameObject.GetComponent<IEmptyPointerExitHandler>();

					if (pointerEnterHandler != null)
					{
						found = true;
						// The same target as before: its highlight is already on, so nothing is
						// sent.
						if (pointerExitHandler == exitHandler)
							break;

						if (pointerExitHandler != null)
							pointerExitHandler.OnPointerExit(pointer);

						// The old target's exit gets the synthetic pointer, while the new target's
						// enter gets the real event data.
						pointerEnterHandler.OnPointerEnter(eventData);
						pointerExitHandler = exitHandler;
						break;
					}
				}
			}
			// Hovering no target, or nothing at all, clears the last target's highlight.
			if (!found && pointerExitHandler != null)
			{
				pointerExitHandler.OnPointerExit(pointer);
				pointerExitHandler = null;
			}
		}
	}

	/// <summary>
	/// Runs once, when the threshold is passed. It switches the screen into animal-drag mode and
	/// records where the stack came from.
	/// </summary>
	private void StartDragging()
	{
		if (MainGameScreenManager._.InTutorial)
		{
			if ((MainGameScreenManager._.TutorialStep != 75 || AnimalType != AnimalType.Sheep) &&
			    (MainGameScreenManager._.TutorialStep != 76 || AnimalType != AnimalType.Pig))
				return;
		}

		SoundManager.Instance.Play("Drag");

		// Overwrites the mode saved at begin with the one in effect when the drag actually starts.
		draggedObject.GetComponent<Animal3DDragHandler>().PriorInteractionType = MainGameScreenManager.Instance.InteractionType;
		MainGameScreenManager.Instance.InteractionType = InteractionType.AnimalDrag;

		// OnEndDrag later looks up the field's Guid from this parent.
		draggedObject.GetComponent<Animal3DDragHandler>().StartParentTransform = this.transform.parent;

	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag(PointerEventData eventData)
	{
		if (GameHolder._.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
			return;

		if (MainGameScreenManager._.DraggingAnimal)
			return;

		if (draggedObject == null)
			return;

		// set raycast target on again
		CanvasGroup canvasGroup = draggedObject.GetComponent<CanvasGroup>();
		// Restored before any early return, so the copy blocks raycasts again when it is reused
		// from the pool.
		canvasGroup.blocksRaycasts = true;

		if (MainGameScreenManager._.InTutorial)
		{
			if ((MainGameScreenManager._.TutorialStep != 75 || AnimalType != AnimalType.Sheep) &&
			    (MainGameScreenManager._.TutorialStep != 76 || AnimalType != AnimalType.Pig))
				return;
		}

		// find droparea

		Vector3 draggedPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
		                                      Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height,
		                                      Input.mousePosition.z);

		EventSystem eS = EventSystem.current;

		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = draggedPosition;

		List<RaycastResult> results = new List<RaycastResult>();
		eS.RaycastAll(pointer, results);
		
		if (results.Count > 0)
		{
			foreach (RaycastResult rr in results)
			{
				IEmptyDropHandler dh = rr.gameObject.GetComponent<IEmptyDropHandler>();

				if (dh != null)
				{
					// Only the first drop handler under the point gets the drop. draggedObject is
					// still set here, so the handler can reach the copy.
					dh.OnDrop(eventData);

                    break;
				}

			}

		}

		// The highlight is cleared after the drop, so the drop handler still sees the hovered
		// state.
		if (pointerExitHandler != null)
		{
			pointerExitHandler.OnPointerExit(pointer);
			pointerExitHandler = null;
		}

		// check if interrupted
		if (draggedObject.GetComponent<Animal3DDragHandler>().DragState != DragState.Dragging)
		{
			draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.Waiting;
			MainGameScreenManager.Instance.InteractionType = draggedObject.GetComponent<Animal3DDragHandler>().PriorInteractionType;
		}
		else
		{
			// end state none
			if (MainGameScreenManager._.InteractionType == InteractionType.None)
				return;

			SoundManager.Instance.Play("Drop");
				
			draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.Waiting;
				
			MainGameScreenManager._.InteractionType = draggedObject.GetComponent<Animal3DDragHandler>().PriorInteractionType;

			// Uses the type and amount captured at begin and the field found from
			// StartParentTransform. It runs after the drop handler.
			MessageManager.Instance.RequestRemoveAnimal(AnimalZoneManager.Instance.CurrentPlayer.Id, dragedanimaltype,
			                                            draggedObject.GetComponent<Animal3DDragHandler>().StartParentTransform
			                                            .GetComponentInParent<FarmFieldGO>().Guid, dragedamount);
			
			if (MainGameScreenManager._.InTutorial)
			{
				// Completes the drag step of the tutorial.
				if (MainGameScreenManager._.TutorialStep == 75 || MainGameScreenManager._.TutorialStep == 76)
					MainGameScreenManager._.AdvanceTutorial();
			}

		}
		
		// Clearing the static makes every handler's OnDrag and OnEndDrag ignore events until a new
		// drag begins.
		TrashMan.despawn(draggedObject);
		draggedObject = null;
	}

	#endregion
}
