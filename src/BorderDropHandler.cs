/*
 * Lets a border slot accept a dragged HUD object while borders are being placed. Hovering shows a
 * ghost preview, and leaving removes it. A valid drop either adds the border to a double placement
 * or requests completing the place action.
 */
using System.Collections.Generic;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;

public class BorderDropHandler : MonoBehaviour, IEmptyDropHandler, IEmptyPointerEnterHandler, IEmptyPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// Cached in Start; OnDrop and the pointer handlers depend on Start having run.
    /// </summary>
    BorderGO borderGO;
    /// <summary>
    /// True only while this handler shows its own preview, so OnPointerExit removes only a ghost
    /// that this handler created.
    /// </summary>
    public bool Ghost;
    // Use this for initialization
    public void Start()
    {
        borderGO = GetComponent<BorderGO>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (HUDObjectDragHandler.draggedObject == null ||
            HUDObjectDragHandler.draggedObject.GetComponent<HUDObjectDragHandler>().DragState != DragState.Dragging ||
            MainGameScreenManager.Instance.InteractionType != InteractionType.Border) return;

        // Rejects borders that are not on the placing player's farm, are occupied, or were already
        // picked this turn.
        if (!BorderPlacementManager.Instance.PlacingPlayer.Farm.FarmFieldBorders.ContainsKey(borderGO.Guid)) return;
        FarmFieldBorder border = BorderPlacementManager.Instance.PlacingPlayer.Farm.FarmFieldBorders[borderGO.Guid];
        if (border.Occupied || BorderPlacementManager.Instance.newBorderGuids.Contains(borderGO.Guid)) return;

        // In the tutorial, a drop is accepted only for the listed step and border id pairs; any
        // other drop is ignored.
        if (MainGameScreenManager.Instance.InTutorial && !(
            MainGameScreenManager.Instance.TutorialStep == 28 && (border.Id == 28 || border.Id == 24 || border.Id == 29) ||
            MainGameScreenManager.Instance.TutorialStep == 55 && (border.Id == 19 || border.Id == 7 || border.Id == 23) )) return;


        // The copy leaves the Dragging state and blocks raycasts again before despawn, so it
        // carries no drag state if it is spawned again.
        HUDObjectDragHandler.draggedObject.DragState = DragState.Waiting;

        //Restore raycast blocking
        HUDObjectDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

        TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);

        var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;

        // During a double placement the border is only tried, and later picks are added to
        // newBorderGuids; otherwise a single-border list completes the action at once.
        if (game.PlayerRoundDescriptions[game.CurrentPlayer].ActionToComplete.ActionType == ActionType.DoublePlaceObject)
        {
            BorderPlacementManager.Instance.Tryborder(BorderPlacementManager.Instance.PlacingPlayer.Id, borderGO.Guid);
        }
        else
        {
            BorderPlacementManager.Instance.Clear();
            MessageManager.Instance.RequestCompleteActionPlaceObject(BorderPlacementManager.Instance.PlacingPlayer.Id, new List<int>() { borderGO.Guid });
        }


        // Removes the ghost preview once the drop has been handled.
        OnPointerExit(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MainGameScreenManager.Instance.InteractionType == InteractionType.Border &&
            HUDObjectDragHandler.draggedObject != null &&
           HUDObjectDragHandler.draggedObject.GetComponent<HUDObjectDragHandler>().DragState == DragState.Dragging)
        {
            var border = GetComponent<BorderGO>();
            // A border image already shown means a real border is present, so no ghost is drawn
            // over it.
            if (border.BorderImage.gameObject.activeInHierarchy) return;
            border.TestBorder();
            Ghost = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Ghost)
        {
            var border = GetComponent<BorderGO>();
            border.RemoveBorder();
            Ghost = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

}
