using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a copy of a tray animal across the screen and forwards enter, exit and drop events to the
/// target under the offset pointer.
/// </summary>
public class AnimalHUDDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The starting position of the mouse
    /// </summary>
    Vector3 startMousePosition;

    /// <summary>
    /// State of this dragging
    /// </summary>
    [HideInInspector]
    public DragState DragState;

    //Parameters
    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;

    public AnimalType AnimalType;

    /// <summary>
    /// Shared across all instances, so only one HUD drag copy is tracked at a time.
    /// </summary>
    public static AnimalHUDDragHandler draggedObject;

    public InteractionType PriorInteractionType;

    Transform startParentTransform;

    IEmptyPointerExitHandler pointerExitHandler;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // No drag starts after the game ends or while an animal is already being dragged
        // elsewhere.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded ||
            MainGameScreenManager.Instance.DraggingAnimal) return;
        //we will work with this object
        startMousePosition = Input.mousePosition;
        //create new painting object. This is needed because the original one would mess up the panel layout
        draggedObject = TrashMan.spawn(gameObject).GetComponent<AnimalHUDDragHandler>();
        // The copy waits in TriggerDist until the pointer moves far enough; only then does it
        // detach and follow.
        draggedObject.DragState = DragState.TriggerDist;

        // Any target still highlighted from an earlier drag is cleared before the new drag begins.
        if (pointerExitHandler != null)
        {
            pointerExitHandler.OnPointerExit(new PointerEventData(EventSystem.current));
            pointerExitHandler = null;
        }
    }


    public void OnDrag(PointerEventData eventData)
    {
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded ||
            MainGameScreenManager.Instance.DraggingAnimal) return;

        if (draggedObject.DragState == DragState.TriggerDist)
        {
            Vector3 diff = Input.mousePosition - startMousePosition;
            //if the dragging has exceed the minimal trigger distance of the correct direction
            if (Math.Abs(diff.x) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    StartDragging();
                    // State is set on both the source and the copy, because OnEndDrag reads the
                    // copy and the tween callback resets the source.
                    draggedObject.DragState = DragState = DragState.Dragging;
                }
                //start dragging if trigger dir is both or (if x-axis differnce exceeds threshold && dragtriggerdir is horizontal)
            }
            else if (Math.Abs(diff.y) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical)
                {
                    StartDragging();
                    draggedObject.DragState = DragState = DragState.Dragging;
                }
            }
        }
        else if (draggedObject.DragState == DragState.Dragging)
        {
            //move the card with the mouse               
            Vector3 offsetPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
                                                 Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height,
                                                 Input.mousePosition.z);
            var canvas = zfTransitionQueueManager.Instance.GetComponent<Canvas>();
            // In camera space the screen point must be projected at the canvas plane distance; in
            // overlay mode screen coordinates are used directly.
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                Vector3 where = offsetPosition;
                where.z = canvas.planeDistance;
                draggedObject.transform.position = Camera.main.ScreenToWorldPoint(where);
            }
            else
                draggedObject.transform.position = offsetPosition;

            // The raycast uses the offset point, so targets under the visible copy react rather
            // than those under the cursor.
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = offsetPosition;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);

            bool foundNonEmpty = false;
            if (results.Count > 0)
            {
                foreach (RaycastResult result in results)
                {
                    var handler = result.gameObject.GetComponent<IEmptyPointerEnterHandler>();
                    var exitHandler = result.gameObject.GetComponent<IEmptyPointerExitHandler>();
                    if (handler != null)
                    {
                        foundNonEmpty = true;
                        // When the same target is still hovered, nothing else happens, so enter is
                        // not repeated each frame.
                        if (pointerExitHandler == exitHandler)
                        {
                            return;
                        }
                        if (pointerExitHandler != null)
                        {
                            pointerExitHandler.OnPointerExit(pointerData);
                        }
                        // Only the first hit with an enter handler counts; an exit is sent to the
                        // previous target before the new one is entered.
                        handler.OnPointerEnter(eventData);
                        pointerExitHandler = exitHandler;
                        break;
                    }
                }
            }
            // Hovering only non-target hits, or nothing at all, clears the highlight.
            if (!foundNonEmpty && pointerExitHandler != null)
            {
                pointerExitHandler.OnPointerExit(pointerData);
                pointerExitHandler = null;
            }

        }
    }

    void StartDragging()
    {
        SoundManager.Instance.Play("Drag");
        // The prior mode is saved and passed to the copy so it can be restored when the drag ends.
        PriorInteractionType = MainGameScreenManager.Instance.InteractionType;
        MainGameScreenManager.Instance.InteractionType = InteractionType.AnimalHUDDrag;



        //prepare the object for dragging
        startParentTransform = transform;
        // Reparenting to the movement layer keeps the copy's world position and draws it above the
        // tray.
        draggedObject.transform.SetParent(MovementLayerManager.Instance.transform, true);

        // I have to reset the scale because the world space object changes the scale here
        draggedObject.transform.localScale = new Vector3(1f, 1f, 1f);
        draggedObject.transform.position = transform.position;

        //Set the size of the drag to the same size as the object from which it came
        draggedObject.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;

        //Make the dragged object not block raycasts, so those on the draggedobject recieve the data as well as those behind it
        draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

        draggedObject.GetComponent<AnimalHUDDragHandler>().PriorInteractionType = PriorInteractionType;
    }


    /// <summary>
    /// Drags item back if not over droptarget
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // A null copy means the drag never started or was already cleared, so there is nothing to
        // finish.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded ||
            MainGameScreenManager.Instance.DraggingAnimal ||
            draggedObject == null) return;

        Vector3 offsetPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
                                                 Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height,
                                                 Input.mousePosition.z);

        //send drag message to overlying object
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = offsetPosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        // Drop goes to the first hit with a drop handler; a handler that accepts is expected to
        // move the copy out of Dragging.
        if (results.Count > 0)
        {
            foreach (RaycastResult result in results)
            {
                var handler = result.gameObject.GetComponent<IEmptyDropHandler>();
                if (handler != null)
                {
                    handler.OnDrop(eventData);
                    break;
                }
            }
        }

        if (pointerExitHandler != null)
        {
            pointerExitHandler.OnPointerExit(pointerData);
            pointerExitHandler = null;
        }

        //If the card is still being dragged, then it didn't land on a target, we animate it back to where it was
        if (draggedObject.DragState == DragState.Dragging)
        {
            // The copy that flies back is kept, and the mode is given back at once: a drag begun
            // meanwhile holds draggedObject and saves the mode it begins in.
            var copy = draggedObject;
            MainGameScreenManager.Instance.InteractionType = PriorInteractionType;
            //animate back and perform the icon drop on complete
            Go.to(draggedObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
                .position(startParentTransform.position)
                .onComplete(tween =>
                {
                    TrashMan.despawn(copy.gameObject);
                    if (draggedObject == copy)
                    {
                        draggedObject = null;
                    }
                    DragState = DragState.Waiting;
                    GetComponent<CanvasGroup>().blocksRaycasts = true;
                })
                );
        }
        else
        {
            // A copy still in TriggerDist never started dragging: nothing was dropped and no mode
            // was saved.
            if (draggedObject.DragState != DragState.TriggerDist)
            {
                SoundManager.Instance.Play("Drop");
                DragState = DragState.Waiting;
                MainGameScreenManager.Instance.InteractionType = PriorInteractionType;
            }
            TrashMan.despawn(draggedObject.gameObject);
        }
    }
}
