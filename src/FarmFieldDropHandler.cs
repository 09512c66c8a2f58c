/*
 * Lets a farm field on the game screen accept drag-and-drop. Dropped buildings, feed troughs,
 * stall and Wohnhuette upgrades, moved stalls or troughs, and animals from the HUD or from other
 * fields are checked against the field and the tutorial step, then turned into requests to the
 * placement managers or MessageManager. Which drag is active is read from static draggedObject
 * fields on the three drag handlers, and MainGameScreenManager.Instance.InteractionType selects
 * the branch that handles a drop. OnPointerEnter spawns a ghost preview on the field and, for
 * buildings, marks its four borders; OnPointerExit despawns the ghost, shows the field's buildings
 * again and clears those marks.
 */
using System;
using System.Collections.Generic;
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Preconditions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// FarmFieldDropHandler.
/// </summary>
public class FarmFieldDropHandler : MonoBehaviour, IEmptyDropHandler, IEmptyPointerEnterHandler, IEmptyPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// FarmFieldGO on this same GameObject, cached in Start. Its Guid is the key into the farm's
    /// FarmFields dictionary in every drop path, so it stays null until Start has run.
    /// </summary>
    private FarmFieldGO fieldGO;
    /// <summary>
    /// Preview instance spawned by OnPointerEnter. It is non-null while a preview is shown, which
    /// is how OnPointerExit knows there is something to despawn and restore.
    /// </summary>
    private GameObject ghost;

    public void Start()
    {
        fieldGO = GetComponent<FarmFieldGO>();
    }
    /// <summary>
    /// Ons the drop.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrop(PointerEventData eventData)
    {
        // Refuses the drop unless one of the three drag handlers reports an active drag and the
        // mode is one of the seven handled below. Because && binds tighter than ||, the three drag
        // checks form one group and the mode check another, and either group alone is enough to
        // return.
        if ((HUDObjectDragHandler.draggedObject == null || HUDObjectDragHandler.draggedObject.DragState != DragState.Dragging) &&
            (AnimalHUDDragHandler.draggedObject == null || AnimalHUDDragHandler.draggedObject.DragState != DragState.Dragging) && 
            (Animal3DDragHandler.draggedObject == null || Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().DragState != DragState.Dragging) || 
            (MainGameScreenManager.Instance.InteractionType != InteractionType.Building && MainGameScreenManager.Instance.InteractionType != InteractionType.Futtertrog &&
             MainGameScreenManager.Instance.InteractionType != InteractionType.StallUpgrade && MainGameScreenManager.Instance.InteractionType != InteractionType.WohnhuetteUpgrade &&
             MainGameScreenManager.Instance.InteractionType != InteractionType.AnimalHUDDrag && MainGameScreenManager.Instance.InteractionType != InteractionType.AnimalDrag && 
             MainGameScreenManager.Instance.InteractionType != InteractionType.MoveStallOrThrough)) {

            return;
        }
        // Only the Futtertrog, StallUpgrade and WohnhuetteUpgrade branches set this; the default
        // branch sends the value left by WohnhuetteUpgrade.
        Guid playerGuid = Guid.Empty;

        switch (MainGameScreenManager.Instance.InteractionType) {
            case InteractionType.Building:

                // The field is looked up on the farm of the player BuildingPlacementManager is
                // placing for, keyed by this GameObject's Guid; only an EmptyFarm field takes a
                // building.
                FarmField playerField = BuildingPlacementManager.Instance.PlacingPlayer.Farm.FarmFields[fieldGO.Guid];
                if (playerField.Building != BuildingType.EmptyFarm)
                    return;
                // In the tutorial a building is accepted only on field 0 at tutorial step 51; any
                // other field or step drops nothing.
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    if (playerField.Id != 0 || MainGameScreenManager.Instance.TutorialStep != 51)
                    {
                        return;
                    }
                }

                // TestField gets the field's Id and the dragged object's name, which names the
                // building. The dragged HUD copy is then despawned and the static reference
                // cleared, so later enter and drop checks see no active HUD drag.
                BuildingPlacementManager.Instance.TestField(playerField.Id, HUDObjectDragHandler.draggedObject.name);

                TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);

                HUDObjectDragHandler.draggedObject = null;
             
                break;
            case InteractionType.Futtertrog:

                // Troughs are looked up the same way, through FuttertrogPlacementManager's placing
                // player; a field that already has a trough refuses a second one.
                FarmField field = FuttertrogPlacementManager.Instance.PlacingPlayer.Farm.FarmFields[fieldGO.Guid];
                if (field.FutterTrog)
                    return;

                if (MainGameScreenManager.Instance.InTutorial)
                {
                    // In the tutorial a trough is accepted only on field 9 or field 0, each at
                    // its own step.
                    if ((field.Id != 9 || MainGameScreenManager.Instance.TutorialStep != 40) && (field.Id != 0 || MainGameScreenManager.Instance.TutorialStep != 64))
                    {
                        return;
                    }
                }

                int fieldId = field.Id;
                playerGuid = FuttertrogPlacementManager.Instance.PlacingPlayer.Id;
                FuttertrogPlacementManager.Instance.TryTrog(playerGuid, fieldId);
                
                TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);

                break;
            case InteractionType.StallUpgrade:

                FarmField subjectField = StallUpgradePlacementManager.Instance.PlacingPlayer.Farm.FarmFields[fieldGO.Guid];

                // Upgrades apply only to fields holding a stall, a Stallung or a Liegestallung.
                if (subjectField.Building != BuildingType.Stall && subjectField.Building != BuildingType.Stallung && subjectField.Building != BuildingType.Liegestallung)
                    return;
                
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    // The tutorial allows this upgrade only on field 0 at step 70.
                    if (subjectField.Id != 0 || MainGameScreenManager.Instance.TutorialStep != 70)
                    {
                        return;
                    }
                }

                int farmFieldId = subjectField.Id;
                playerGuid = StallUpgradePlacementManager.Instance.PlacingPlayer.Id;

                // The dragged copy is despawned first, and its name is still read from the same
                // reference to tell TryUpgrade which upgrade was dropped.
                TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);

                StallUpgradePlacementManager.Instance.TryUpgrade(playerGuid, farmFieldId, HUDObjectDragHandler.draggedObject.name);
                
                break;
            case InteractionType.WohnhuetteUpgrade:
                // Only a field holding a Wohnhuette takes this upgrade. The player's id is kept in
                // playerGuid, and the request itself is sent by the default branch through the
                // goto.
                FarmField wohnhuetteField = WohnhuetteUpgradePlacementManager.Instance.PlacingPlayer.Farm.FarmFields[fieldGO.Guid];
                if (wohnhuetteField.Building != BuildingType.Wohnhuette)
                    return;

                playerGuid = WohnhuetteUpgradePlacementManager.Instance.PlacingPlayer.Id;

                goto default;
                
            case InteractionType.AnimalHUDDrag:
                // In the tutorial, HUD animals can be dropped only at step 77; HandleAnimalHUDDrop
                // then advances the tutorial.
                if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 77)
                {
                    return;
                }

                HandleAnimalHUDDrop(eventData);

                break;

            case InteractionType.AnimalDrag:
                // Moving animals already on the farm is refused for the whole tutorial.
                if (MainGameScreenManager.Instance.InTutorial) 
                {
                     return;
                }
                HandleAnimal3DDrop(eventData);
                break;

            case InteractionType.MoveStallOrThrough:

                // Moves use the game's current player rather than a placement manager's placing
                // player.
                Game currentGame = GameHolder.Instance.GetCurrentGameData().Data;
                Player currentPlayerInCurrentGame = currentGame.Players[currentGame.CurrentPlayer];
                FarmField desinationField = currentPlayerInCurrentGame.Farm.FarmFields[fieldGO.Guid];

                // A dragged trough (its name contains "Futtertrog") needs a field without a
                // trough, and any other dragged object needs an EmptyFarm field. The two kinds of
                // occupancy are checked separately, so a trough move looks only at FutterTrog.
                if ((HUDObjectDragHandler.draggedObject.name.Contains("Futtertrog") && desinationField.FutterTrog) || (!HUDObjectDragHandler.draggedObject.name.Contains("Futtertrog") && desinationField.Building != BuildingType.EmptyFarm)) {
                    return;
                }

                // The source field is the FarmFieldGO on the parent of the transform the dragged
                // object started under.
                int startingFieldId = HUDObjectDragHandler.draggedObject.StartParentTransform.parent.GetComponent<FarmFieldGO>().Guid;

                // The last argument tells the request whether a trough or a stall is moved; both
                // fields are sent by their Guids.
                MessageManager.Instance.RequestCompleteMoveStallTrough(currentPlayerInCurrentGame.Id, startingFieldId, fieldGO.Guid, HUDObjectDragHandler.draggedObject.name.Contains("Futtertrog"));
                TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);
                
                break;

            // Reached only through the goto from WohnhuetteUpgrade, because the guard above
            // returns for every mode that has no case of its own.
            default:
        
                BuildingPlacementManager.Instance.Clear();

                // The drag goes back to Waiting and the item blocks raycasts again before it is
                // despawned; the request then places the upgrade on this single field.
                HUDObjectDragHandler.draggedObject.DragState = DragState.Waiting;

                HUDObjectDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

                TrashMan.despawn(HUDObjectDragHandler.draggedObject.gameObject);

                MessageManager.Instance.RequestCompleteActionPlaceObject(playerGuid, new List<int>() {fieldGO.Guid});
        
                // Removes the ghost and shows the field's buildings again, as if the pointer had
                // left.
                OnPointerExit(eventData);
                
                break;
        }
        
    }

    /// <summary>
    /// Moves animals that already stand on the farm. The amount placed is capped by the free space;
    /// in the pasture branch the removal request is sent before the placing requests, and what
    /// finds no room is placed back.
    /// </summary>
    private void HandleAnimal3DDrop(PointerEventData eventData) {
        if (MainGameScreenManager.Instance.InteractionType == InteractionType.None)
        {
            return;
        }

        Player playerInCurrentGame = AnimalZoneManager.Instance.CurrentPlayer;

        // Type and count of the dragged animals come from static fields on Animal3DDragHandler,
        // not from the dragged object.
        AnimalType animalType = Animal3DDragHandler.dragedanimaltype;
        int placedAmountInTotal = Animal3DDragHandler.dragedamount;

        FarmField destinationField = playerInCurrentGame.Farm.FarmFields[fieldGO.Guid];

        // PastureId -1 marks a field outside any pasture, so the animals go onto this one field
        // alone.
        if (destinationField.PastureId == -1) {
            // When the field has no room for this animal type, the free space for any animal is tried
            // instead. A result below 1 means the drop is refused and nothing is sent.
            int leftSpace = destinationField.UnusedFieldAnimalCapacity(animalType);
            if (leftSpace == 0) {
                leftSpace = destinationField.UnusedFieldAnimalCapacity(AnimalType.Any);
            }
            if (leftSpace < 1) {
                return; 
            }
            
            if (placedAmountInTotal > leftSpace) {
                placedAmountInTotal = leftSpace;
            }
            
            // The removal from the start field uses the capped count. Example: dragging 5 onto a
            // field with 3 free removes 3 and places 3, so the other 2 stay on the field they came
            // from.
            MessageManager.Instance.RequestRemoveAnimal(playerInCurrentGame.Id, animalType,
              Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().StartParentTransform.GetComponentInParent<FarmFieldGO>().Guid, placedAmountInTotal);
          
            MessageManager.Instance.RequestPlaceAnimal(playerInCurrentGame.Id, animalType, placedAmountInTotal, fieldGO.Guid);
            
        } else {
            // Copies the pasture's field ids and moves the destination to the front, so it fills
            // first and the other pasture fields, in stored order, take the overflow.
            List<int> pasture = new List<int>(playerInCurrentGame.Farm.Pastures[destinationField.PastureId].FarmFields);
            pasture.Remove(destinationField.Id);
            pasture.Insert(0, destinationField.Id);
           
            // Unlike the single-field branch, the full dragged amount is removed from the start
            // field here, before any placing.
            MessageManager.Instance.RequestRemoveAnimal(playerInCurrentGame.Id, animalType,
                Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().StartParentTransform.GetComponentInParent<FarmFieldGO>().Guid, placedAmountInTotal);
          
            // Example: dragging 5 into a pasture whose fields have 2, 0 and 1 free places 2, skips
            // the full one, places 1 and leaves 2 for the return below.
            foreach (int fieldId in pasture) {

                // Each field gets at most the amount still unplaced, further capped by its free
                // space with the same fallback to AnimalType.Any as above; fields with no room are
                // skipped.
                int tempPlacedAmount = placedAmountInTotal;

                FarmField field = playerInCurrentGame.Farm.FarmFields[fieldId];
                int leftSpace = field.UnusedFieldAnimalCapacity(animalType);
                if (leftSpace == 0) {
                    leftSpace = field.UnusedFieldAnimalCapacity(AnimalType.Any);
                }
                if (leftSpace < 1) {
                    continue;
                }
                
                if (tempPlacedAmount > leftSpace) {
                    tempPlacedAmount = leftSpace;
                }
                
                MessageManager.Instance.RequestPlaceAnimal(playerInCurrentGame.Id, animalType, tempPlacedAmount, field.Id);
                placedAmountInTotal = placedAmountInTotal - tempPlacedAmount;

                // Stops once everything is placed.
                if (placedAmountInTotal == 0) {
                    break;
                }
            }

            // If the pasture runs out of space first, the remainder goes back to the field the
            // drag began on, which held it.
            if (placedAmountInTotal > 0) {
                MessageManager.Instance.RequestPlaceAnimal(playerInCurrentGame.Id, animalType, placedAmountInTotal,
                    Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().StartParentTransform.GetComponentInParent<FarmFieldGO>().Guid);
            }
        }
        
        // Ends the drag: the handler goes back to Waiting, the mode from before the drag is
        // restored and the 3D copy is despawned.
        Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().DragState = DragState.Waiting;
        
        MainGameScreenManager.Instance.InteractionType = Animal3DDragHandler.draggedObject.GetComponent<Animal3DDragHandler>().PriorInteractionType;
      
        TrashMan.despawn(Animal3DDragHandler.draggedObject);

    }

    /// <summary>
    /// Places animals from the HUD stock onto this field or spreads them over its pasture. It uses
    /// the same capacity rules as HandleAnimal3DDrop, but nothing is removed and nothing is sent
    /// back.
    /// </summary>
    private void HandleAnimalHUDDrop(PointerEventData eventData)
    {
        // Refuses fields that are not on the current player's farm, and drops made while no
        // interaction mode is set.
        if (!AnimalZoneManager.Instance.CurrentPlayer.Farm.FarmFields.ContainsKey(fieldGO.Guid) || MainGameScreenManager.Instance.InteractionType == InteractionType.None) {
            return;
        }
            
        Player playerInCurrentGame = AnimalZoneManager.Instance.CurrentPlayer;
        FarmField destinationField = playerInCurrentGame.Farm.FarmFields[fieldGO.Guid];

        AnimalType animalType = AnimalHUDDragHandler.draggedObject.AnimalType;
        // The amount is every unplaced animal of the dragged type the player has, not a count
        // carried by the drag.
        int placedAmountInTotal = PlayerController.GetUnplacedAnimals(playerInCurrentGame)[animalType];

        if (destinationField.PastureId == -1) {

            int leftSpace = destinationField.UnusedFieldAnimalCapacity(animalType);

            if (leftSpace == 0) {
                leftSpace = destinationField.UnusedFieldAnimalCapacity(AnimalType.Any);
            }
            
            if (leftSpace < 1) {
                return; 
            }
            
            // Example: 4 unplaced animals and 3 free places send a request for 3; the remaining 1
            // gets no request.
            if (placedAmountInTotal > leftSpace) {
                placedAmountInTotal = leftSpace;
            }

            // Ends the drag before the request is sent: the handler goes back to Waiting, and the
            // HUD item catches raycasts again.
            AnimalHUDDragHandler.draggedObject.DragState = DragState.Waiting;
            AnimalHUDDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            
            MessageManager.Instance.RequestPlaceAnimal(playerInCurrentGame.Id, animalType, placedAmountInTotal,
                fieldGO.Guid);
            
        } else {
            
            
            // Same front-first ordering as in HandleAnimal3DDrop; any amount still left after the
            // last field gets no request.
            List<int> pasture = new List<int>(playerInCurrentGame.Farm.Pastures[destinationField.PastureId].FarmFields);
            pasture.Remove(destinationField.Id);
            pasture.Insert(0, destinationField.Id);
            
            foreach (int fieldId in pasture) {

                int tempPlacedAmount = placedAmountInTotal;

                FarmField field = playerInCurrentGame.Farm.FarmFields[fieldId];
                int leftSpace = field.UnusedFieldAnimalCapacity(animalType);
                if (leftSpace == 0) {
                    leftSpace = field.UnusedFieldAnimalCapacity(AnimalType.Any);
                }
                if (leftSpace < 1) {
                    continue;
                }
                
                if (tempPlacedAmount > leftSpace) {
                    tempPlacedAmount = leftSpace;
                }
                
                MessageManager.Instance.RequestPlaceAnimal(playerInCurrentGame.Id, animalType, tempPlacedAmount, field.Id);
                placedAmountInTotal = placedAmountInTotal - tempPlacedAmount;

                if (placedAmountInTotal == 0) {
                    break;
                }
            }
            
            AnimalHUDDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            AnimalHUDDragHandler.draggedObject.DragState = DragState.Waiting;
        }
        // Restores the mode from before the drag; the HUD item itself is not despawned here.
        MainGameScreenManager.Instance.InteractionType = AnimalHUDDragHandler.draggedObject.PriorInteractionType;

        // In the tutorial a HUD animal drop, which OnDrop lets through only at step 77, calls
        // AdvanceTutorial.
        if (MainGameScreenManager.Instance.InTutorial)
        {
            MainGameScreenManager.Instance.AdvanceTutorial();
        }
    }

    /// <summary>
    /// Ons the pointer enter.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Previews only active HUD drags in the building, trough and two upgrade modes; animal and
        // move modes get no ghost, because the mode has to match as well as the drag state.
        if ((HUDObjectDragHandler.draggedObject == null || HUDObjectDragHandler.draggedObject.DragState != DragState.Dragging) &&
            (AnimalHUDDragHandler.draggedObject == null || AnimalHUDDragHandler.draggedObject.DragState != DragState.Dragging) 
            || (MainGameScreenManager.Instance.InteractionType != InteractionType.Building && MainGameScreenManager.Instance.InteractionType != InteractionType.Futtertrog &&
                MainGameScreenManager.Instance.InteractionType != InteractionType.StallUpgrade && MainGameScreenManager.Instance.InteractionType != InteractionType.WohnhuetteUpgrade))
        {
            return;
        }

        Game currentGame = GameHolder.Instance.GetCurrentGameData().Data;

        FarmFieldGO MyfieldGo = GetComponent<FarmFieldGO>();

        int fieldGoGuid = MyfieldGo.Guid;

        FarmField currentField;

        // Each mode reads the field from the farm of its own manager's placing player, looked up
        // in the game's Players by that player's Guid.
        if (MainGameScreenManager.Instance.InteractionType == InteractionType.Building) {
            
            currentField = currentGame.Players[BuildingPlacementManager.Instance.PlacingPlayer.Id].Farm.FarmFields[fieldGoGuid];
            
        } else if (MainGameScreenManager.Instance.InteractionType == InteractionType.Futtertrog) {
            
            currentField = currentGame.Players[FuttertrogPlacementManager.Instance.PlacingPlayer.Id].Farm.FarmFields[fieldGoGuid];
            
        } else if (MainGameScreenManager.Instance.InteractionType == InteractionType.StallUpgrade) {
            
            currentField = currentGame.Players[StallUpgradePlacementManager.Instance.PlacingPlayer.Id].Farm.FarmFields[fieldGoGuid];
            
        } else {
            
            // Any other mode, which here is the Wohnhuette upgrade, reads the field through
            // WohnhuetteUpgradePlacementManager's placing player.
            currentField = currentGame.Players[WohnhuetteUpgradePlacementManager.Instance.PlacingPlayer.Id].Farm.FarmFields[fieldGoGuid];
            
        }
        
        if (MainGameScreenManager.Instance.InteractionType == InteractionType.Building) {

            if (currentField.Building != BuildingType.EmptyFarm) {
                return;
            }

            // A RowEmptySpaceForBuilding precondition on the action being completed limits
            // buildings to the listed row types, so a field in any other row shows no ghost. A
            // null precondition list sets no limit.
            if (currentGame.PlayerRoundDescriptions[BuildingPlacementManager.Instance.PlacingPlayer.Id].ActionToComplete.Preconditions != null) {
                foreach (var precondition in currentGame.PlayerRoundDescriptions[BuildingPlacementManager.Instance.PlacingPlayer.Id].ActionToComplete.Preconditions) {

                    if (precondition.PreconditionType == PreconditionType.RowEmptySpaceForBuilding) {
                    
                        var placeBuildingConstraintPrecondition = (RowEmptySpacePrecondition) precondition;
                    
                        if (!placeBuildingConstraintPrecondition.RowTypes.Contains(currentField.RowType)) {
                            return;
                        }
                    }
                }
            }

            PlayerAreaManager pam = MainGameScreenManager.Instance.LeftPlayArea;
            
            
            // The Left player's farm is drawn in the left play area, and the other player's farm
            // in the right one.
            if (BuildingPlacementManager.Instance.PlacingPlayer.Id != MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left]) {
                pam = MainGameScreenManager.Instance.RightPlayArea;
            }

            // The ghost prefab is looked up by the dragged object's name, spawned through TrashMan
            // and parented to this field with zero local offset and unit scale, so it sits on the
            // field.
            GameObject ghostPrefab = PrefabHolder.Instance.GetGhost(HUDObjectDragHandler.draggedObject.name);

            ghost = TrashMan.spawn(ghostPrefab, new Vector3 (), new Quaternion());
            ghost.transform.SetParent(transform, false);
            ghost.transform.localScale = new Vector3(1, 1, 1);
            ghost.transform.localPosition = new Vector3();
            
            // Each of the field's four borders is looked up by its Guid in the play area's map and
            // marked with TestBorder; OnPointerExit undoes this with RemoveTestBorder.
            pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Top]].TestBorder();
            pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Left]].TestBorder();
            pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Right]].TestBorder();
            pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Bottom]].TestBorder();
            
            
        } else {
            
            // Trough and Wohnhuette previews skip this block and appear on any field; their field
            // checks happen only on drop.
            if (MainGameScreenManager.Instance.InteractionType == InteractionType.StallUpgrade) {
               
                // The preview is shown only over plain stalls, even though a drop also accepts
                // a Stallung or a Liegestallung. Every building except troughs is hidden while the ghost is
                // shown.
                if (currentField.Building != BuildingType.Stall) {
                    return;
                }

                foreach (GameObject go in MyfieldGo.Buildings) {
                    if (!go.name.ToLower().Contains("futtertrog")) {
                        go.SetActive(false);
                    }
                }
            }
            
            // Same spawning and placement of the ghost as in the building branch.
            GameObject ghostPrefab = PrefabHolder.Instance.GetGhost(HUDObjectDragHandler.draggedObject.name);

            ghost = TrashMan.spawn(ghostPrefab, new Vector3 (), new Quaternion());
            ghost.transform.SetParent(transform, false);
            ghost.transform.localScale = new Vector3(1, 1, 1);
            ghost.transform.localPosition = new Vector3();
        }
    }

    /// <summary>
    /// Ons the pointer exit.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Nothing to undo unless OnPointerEnter spawned a ghost.
        if (ghost != null) {
            TrashMan.despawn(ghost);
            
            ghost = null;
            
            // The stall upgrade preview hides buildings, and this shows every one of them again.
            foreach (var go in GetComponent<FarmFieldGO>().Buildings) {
                go.SetActive(true);
            }
            
            // Border marks are set only for building previews. Here the field and the play area
            // side come from the game's current player, while OnPointerEnter used
            // BuildingPlacementManager's placing player.
            if (MainGameScreenManager.Instance.InteractionType == InteractionType.Building && HUDObjectDragHandler.draggedObject != null) {

                Game currentGame = GameHolder.Instance.GetCurrentGameData().Data;

                int fieldGoGuid = GetComponent<FarmFieldGO>().Guid;

                FarmField currentField = currentGame.Players[currentGame.CurrentPlayer].Farm.FarmFields[fieldGoGuid];
                
                PlayerAreaManager pam = MainGameScreenManager.Instance.LeftPlayArea;
            
                if (currentGame.CurrentPlayer != MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left]) {
                    pam = MainGameScreenManager.Instance.RightPlayArea;
                }
                
                pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Top]].RemoveTestBorder();
                pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Left]].RemoveTestBorder();
                pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Right]].RemoveTestBorder();
                pam.GuidsToBordersGOs[currentField.FarmFieldBorders[BorderDirection.Bottom]].RemoveTestBorder();
            }
        }
    }
    

    /// <summary>
    /// Empty body: a pointer release over the field does nothing here.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
    }
}
