// BuildingPlacementManager.cs

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Model.Preconditions;




//=========================================
// Shows the building the player may place.
// Checks the preconditions of the field the building was dropped on.
// Trys to place the building on the selected field.
//=========================================

public class BuildingPlacementManager : zfMonoBehaviourSingleton<BuildingPlacementManager> {

	//---------------------------------------
	// INITIALIZE
	//---------------------------------------
	
	
	public int SelectedFieldId { get; set;}
	/// <summary>
	/// Set by Init; TestField uses it to pick the play area and read the farm, and Confirm and Undo
	/// use its Id.
	/// </summary>
	public Player PlacingPlayer;
	
	/// <summary>
	/// Kept so that Undo can call Init again with the same building.
	/// </summary>
	BuildingType currentBuildingType;	// the type of building the HUDObject represents

	/// <summary>
	/// Removes every child except those whose name contains "AP", which takes the draggable
	/// building off the HUD, and hides the end-turn button.
	/// </summary>
	public void Clear() {
        List<GameObject> toDespawn = new List<GameObject>();
        foreach (Transform child in transform)
        {
            if (!child.name.Contains("AP")) toDespawn.Add(child.gameObject);
        }
        foreach (GameObject t in toDespawn)
        {
            TrashMan.despawn(t);
        }
        zfMonoBehaviourSingleton<MainGameScreenManager>._.HideEndTurn();
	}
	
	public void Init( BuildingType buildingType, Player player ) {

		// Turns on row hit-testing so that the building can be dropped onto farm fields.
		zfMonoBehaviourSingleton<MainGameScreenManager>._.GuidToPlayAreas[player.Id].ActivateRowRaycasts();

		Clear();
		currentBuildingType = buildingType;
		// -1 marks that no field has been chosen yet; TestField sets a real id.
		SelectedFieldId = -1;
		
		MainGameScreenManager.Instance.InteractionType = InteractionType.Building;

		PlacingPlayer = player;

		GameObject prefab = null;
		
		prefab = zfMonoBehaviourSingleton<PrefabHolder>.Instance.GetBuildingHUD(buildingType);

		GameObject display = TrashMan.spawn(prefab, default(Vector3),default(Quaternion));
		display.transform.localScale = new Vector3 (1f, 1f, 1f);
		display.transform.SetParent(transform, false);
		display.transform.localPosition = new Vector3();
		// The display is renamed so that its name matches the prefab.
		display.name = prefab.name;

		// Dragging is switched on for the display, and its Button component, if any, is destroyed
		// so that it cannot also be clicked.
		display.GetComponent<HUDObjectDragHandler>().enabled = true;

		if(display.GetComponent<Button>()!=null){
			Destroy(display.GetComponent<Button>());
		}
	}
	
	//---------------------------------------
	// INITIALIZE
	//---------------------------------------
	
	//---------------------------------------
	// MANAGEMENT
	//---------------------------------------
	
	
	// Building was dropped on the given field
	public void TestField( int targetFieldId, string buildingidentifier ) {
		// Runs each precondition of the pending action against the target field. The first failing
		// one calls Undo, which resets the HUD, and returns before any ghost or sound. If none
		// fail, the building ghost is shown and Confirm and Undo are offered.
		var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
			
		// Set selected field
		SelectedFieldId = targetFieldId;
		
		PlayerAreaManager manager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.LeftPlayArea;
        if (PlacingPlayer.Id != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
            manager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.RightPlayArea;
    
        FarmFieldGO fieldGO = manager.GuidsToFarmFieldGOs[targetFieldId];


		// Check all Preconditions
		if(game.PlayerRoundDescriptions[PlacingPlayer.Id].ActionToComplete.Preconditions!=null){
			foreach(IPrecondition pre in game.PlayerRoundDescriptions[PlacingPlayer.Id].ActionToComplete.Preconditions){
				if (pre.PreconditionType == PreconditionType.RowEmptySpaceForBuilding) {
					var rowPre = (RowEmptySpacePrecondition)pre;
					
					// The field's row type must be one of the allowed row types.
					if (!rowPre.RowTypes.Contains (PlacingPlayer.Farm.FarmFields [targetFieldId].RowType)) {
						Undo ();
						return;
					}
				}
				if(pre.PreconditionType == PreconditionType.NearToBuilding){
					var nearPre = (NextToBuildingPrecondition)pre;
					
					var current =   PlacingPlayer.Farm.FarmFields [targetFieldId];
					// The empty branches mean success: one neighbour among top, bottom, left and
					// right that holds the required building is enough, and only when all four
					// fail is the drop undone.
					if(current.TopNeighbour(PlacingPlayer.Farm)!=null && current.TopNeighbour(PlacingPlayer.Farm).Building ==  nearPre.BuildingType){
						
					}else if(current.BottomNeighbour(PlacingPlayer.Farm)!=null && current.BottomNeighbour(PlacingPlayer.Farm).Building ==  nearPre.BuildingType){
						
					}else if(current.LeftNeighbour(PlacingPlayer.Farm)!=null && current.LeftNeighbour(PlacingPlayer.Farm).Building ==  nearPre.BuildingType){
						
					}else if(current.RightNeighbour(PlacingPlayer.Farm)!=null && current.RightNeighbour(PlacingPlayer.Farm).Building ==  nearPre.BuildingType){
						
					}else{
						Undo ();
						return;
					}
				}
				if(pre.PreconditionType == PreconditionType.PlaceFutterTopTrough){
					var currentField =   PlacingPlayer.Farm.FarmFields [targetFieldId];
					// The field must have the trough flag set and hold no building yet.
					if(!currentField.FutterTrog || currentField.Building!=BuildingType.EmptyFarm){
						Undo ();
						return;
						
					}
					
				}
			}
		}

        // Random.Range with integers excludes the upper bound, so this picks 0 or 1 and plays
        // "Construction0" or "Construction1".
        int soundToPlay = UnityEngine.Random.Range(0, 2);

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Construction"+soundToPlay);

		// Shows the building as a ghost on the field until Confirm or Undo.
		fieldGO.TestBuilding(buildingidentifier);

		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ShowConfirmAction(Confirm);
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ShowUndoAction(Undo);
		// The dragged HUD building is removed, so no second drop is possible until Undo calls Init
		// again.
		Clear();
	}
	
	// Do the action
	public void Confirm() {
		
		if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial) {
			// In the tutorial, only field 0 at step 51 may be confirmed; otherwise this returns
			// with Confirm still shown.
			if (SelectedFieldId == 0 && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 51) {
				zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
			} else {
				return;
			}
		}

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Confirm");
		zfMonoBehaviourSingleton<MainGameScreenManager>._.HideUndo();
		
		// For the action this is the List with only one entry.		
		List<int> fieldGuid = new List<int>(new int[] { SelectedFieldId });

		
		// The completion request takes a list of ids, so the one field is wrapped in a list.
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionPlaceObject(PlacingPlayer.Id, fieldGuid);			
        
	}

	public void Undo() {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Undo");
		zfMonoBehaviourSingleton<MainGameScreenManager>._.HideConfirm();

        var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
		
		PlayerAreaManager manager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.LeftPlayArea;
        // The area is chosen from the game's current player rather than from PlacingPlayer.
        if (game.CurrentPlayer != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
            manager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.RightPlayArea;

        // The ghost on the selected field is removed before Init respawns the draggable building.
        manager.GuidsToFarmFieldGOs[SelectedFieldId].RemoveGhost(PlacingPlayer.Id);

		Init(currentBuildingType, PlacingPlayer);	
	}
}

//---------------------------------------
// MANAGEMENT
//---------------------------------------
