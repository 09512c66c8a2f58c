// BorderPlacementManager.cs

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;





//=========================================
// Stores amount of borders the player may place.
// Stores the cost in ressources, accumulates them.
// Trys to place a border on a given location.
//=========================================

public class BorderPlacementManager : zfMonoBehaviourSingleton<BorderPlacementManager> {

	//---------------------------------------
	// INITIALIZE
	//---------------------------------------

	[HideInInspector]
	public List<int> newBorderGuids = new List<int>();	// when the border placing is confirmed these are the new ones
	/// <summary>
	/// Set by Init; RemoveBorder, RemoveAllBorders and Confirm use its Id to find the play area and
	/// the pending action, while Tryborder takes the player id as a parameter instead.
	/// </summary>
	[HideInInspector]
	public Player PlacingPlayer;

	// prefabs
	[SerializeField] GameObject StoneForBorderPrefab;		// holds the amount of stone the player has and may use
	[SerializeField] GameObject WoodForBorderPrefab;		// holds the amount of wood the player has and may use
	[SerializeField] GameObject FreeBorderPrefab;			// holds the amount of free borders the player has and may use

	/// <summary>
	/// Running totals for the fences placed so far: each paid fence lowers every resource in its
	/// price by that price, so paid resources sit at zero or below, and each placed fence lowers
	/// Borders by one. It is rebuilt empty in Init and RemoveAllBorders.
	/// </summary>
	RessourcePool accumulatedCosts;

	/// <summary>
	/// Fences that can still be placed in this action; it drops on each placement and rises on each
	/// removal.
	/// </summary>
	int borderleft;
	/// <summary>
	/// Kept only so that RemoveAllBorders can restore freebordersleft to its value from Init.
	/// </summary>
	int startingfreeborders;
	/// <summary>
	/// Drops on every placement, including paid ones, so it goes below zero once paid fences are
	/// placed. For that reason every check on it uses &lt;= 0 rather than == 0.
	/// </summary>
	int freebordersleft;
	
	/// <summary>
	/// Only used to pick the resource display; Tryborder and RemoveBorder read prices from the
	/// pending PlaceBorderAction instead.
	/// </summary>
	Dictionary<RessourceType, int> currentPayDictionary;	// what it costs to buy a new fence

	/// <summary>
	/// Despawns every child whose name does not contain "AP" and hides the end-turn button. Because
	/// UpdateInteractionSpace calls it before each respawn, only one amount display exists at a
	/// time.
	/// </summary>
	public void Clear() {
		List<GameObject> toDespawn = new List<GameObject>();
		foreach(Transform child in transform){
			if(!child.name.Contains("AP"))toDespawn.Add(child.gameObject);
		}
		foreach(GameObject t in toDespawn){
			TrashMan.despawn(t);
		}
		zfMonoBehaviourSingleton<MainGameScreenManager>._.HideEndTurn();
	}
	
	/// <summary>
	/// Must run before Tryborder or RemoveBorder, because it creates accumulatedCosts and sets the
	/// pay dictionary and counters they rely on. It turns on border hit-testing and targets for the
	/// player's area and then draws the display.
	/// </summary>
	public void Init( Dictionary<RessourceType, int> payDictionary, Player player, int borderstoplace, int freeborders ) {
		zfMonoBehaviourSingleton<MainGameScreenManager>._.GuidToPlayAreas[player.Id].ActivateBorderRaycasts();

		foreach(BorderGO borderGO in zfMonoBehaviourSingleton<MainGameScreenManager>._.GuidToPlayAreas[player.Id].GuidsToBordersGOs.Values){
			borderGO.EnableTarget(true);
		}

		borderleft = borderstoplace;
		// Both counters start at the same value; for example, freeborders = 2 gives 2 free fences
		// before any price is charged.
		startingfreeborders = freebordersleft = freeborders;
		
		currentPayDictionary = payDictionary;

		newBorderGuids.Clear();
		accumulatedCosts = new RessourcePool();

		MainGameScreenManager.Instance.InteractionType = InteractionType.Border;

		PlacingPlayer =player;
		UpdateInteractionSpace();
	}
	
	//---------------------------------------
	// INITIALIZE
	//---------------------------------------
	
	//---------------------------------------
	// MANAGEMENT
	//---------------------------------------

	void UpdateInteractionSpace () {
		// Shows the free-fence display while free fences remain. Otherwise it shows wood if the
		// price contains wood, else stone; if the price contains neither, the free display stays.
		GameObject prefab = FreeBorderPrefab;
		GameObject display = zfMonoBehaviourSingleton<PrefabHolder>.Instance.BorderHUD;


		if(freebordersleft <= 0){
			if (currentPayDictionary.ContainsKey(RessourceType.Wood)){
				prefab = WoodForBorderPrefab;
			}else if(currentPayDictionary.ContainsKey(RessourceType.Stone)){
				prefab = StoneForBorderPrefab;
			}
		}


		// The old display is removed before the new one is spawned.
		Clear();
		GameObject display_spawn =  TrashMan.spawn(prefab, default(Vector3),default(Quaternion));
		display_spawn.transform.localScale = new Vector3 (1f, 1f, 1f);

		display_spawn.transform.SetParent(transform, false);

		// The last child of the display is the slot for the fence icon, so any icon already in it
		// is despawned before a new one may be added below.
		Transform currentParent = display_spawn.transform.GetChild(display_spawn.transform.childCount-1);
		if(currentParent.childCount>0){
			TrashMan.despawn(currentParent.GetChild(0).gameObject);
		}

		// While free fences remain, the shown number is capped by the fences left; for example, 3
		// free with 2 left shows "2". Otherwise the number of fences left is shown.
		if(freebordersleft>0){
			int n = freebordersleft;
			if(n>borderleft)n=borderleft;
			display_spawn.GetComponent<BorderAmountLabel>().AmountText.text=n.ToString();
		}else{
			display_spawn.GetComponent<BorderAmountLabel>().AmountText.text=borderleft.ToString();
		}

		// The fence icon appears only while a fence can still be placed.
		if(borderleft>0){ 
			GameObject FenceForPlacing = TrashMan.spawn(display, default(Vector3),default(Quaternion));

			FenceForPlacing.transform.localScale = new Vector3 (1f, 1f, 1f);
			
			FenceForPlacing.transform.SetParent(display_spawn.transform.GetChild(display_spawn.transform.childCount-1), false);
			
			FenceForPlacing.transform.localPosition = new Vector3();
		}
		// Confirm is hidden on every redraw; Tryborder and RemoveBorder show it again when it
		// applies.
		zfMonoBehaviourSingleton<MainGameScreenManager>._.HideConfirm();
	}
	
	public void Tryborder( Guid playerid, int borderid ) {
		
		// A fence already placed in this action is ignored, so it is never counted or charged
		// twice.
		if(newBorderGuids.Contains(borderid))return;

		var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		// The cast assumes that the player's pending action is a PlaceBorderAction.
		PlaceBorderAction action = (PlaceBorderAction)game.PlayerRoundDescriptions[playerid].ActionToComplete;

		bool afforded = true;
		var player = game.Players[playerid];

		// Each price is charged into accumulatedCosts, and the fence counts as affordable only
		// while farm stock plus the charge stays at zero or more. Example: 3 wood at a price of 2
		// gives -2, and 3-2=1 passes; the next fence gives -4, 3-4<0 fails, and the else branch
		// refunds it.
		if(freebordersleft<=0){
			foreach(KeyValuePair<RessourceType, int>  price in action.PayDictionary){
				if(!accumulatedCosts.Ressources.ContainsKey(price.Key))accumulatedCosts.Ressources[price.Key] =0;
				accumulatedCosts.Ressources[price.Key] -= price.Value;
				if(player.Farm.RessourcePool.Ressources[price.Key]+accumulatedCosts.Ressources[price.Key]<0){
					afforded=false;
				}
			}
		}

		if(borderleft>=1 && afforded){
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Fence");
			// This drops even for paid fences, which is why it can go below zero.
			freebordersleft--;
			borderleft--;
			accumulatedCosts.Borders--;
			
			newBorderGuids.Add( borderid );

			// The right play area is used when the player is not the one mapped to the left
			// direction.
			PlayerAreaManager borderManager = zfMonoBehaviourSingleton<MainGameScreenManager>._.LeftPlayArea;
            if (playerid != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
                borderManager = zfMonoBehaviourSingleton<MainGameScreenManager>._.RightPlayArea;

            // The fence stops being a ghost before TestBorder is called on it.
            borderManager.GuidsToBordersGOs[borderid].GetComponent<BorderDropHandler>().Ghost=false;
			borderManager.GuidsToBordersGOs[borderid].TestBorder();

			UpdateInteractionSpace();
			
			zfMonoBehaviourSingleton<MainGameScreenManager>._.TryHUD(playerid, accumulatedCosts, 0);

			// Undo is wired to RemoveAllBorders, so it removes every fence of this action at once.
			zfMonoBehaviourSingleton<MainGameScreenManager>._.ShowUndoAction(RemoveAllBorders);

            // Outside the tutorial, Confirm is always offered. In the tutorial it is offered only
            // at step 28 with exactly fences 28, 24 and 29, or at step 55 with exactly 19, 7 and
            // 23; because && binds tighter than ||, the last group needs no brackets.
            if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial || 
                ((zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 28 &&
                newBorderGuids.Contains(28) &&
                newBorderGuids.Contains(24) && 
                newBorderGuids.Contains(29) && newBorderGuids.Count == 3)) ||
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 55 && 
                newBorderGuids.Contains(19) && 
                newBorderGuids.Contains(7) && 
                newBorderGuids.Contains(23) && newBorderGuids.Count == 3
                ) {
				zfMonoBehaviourSingleton<MainGameScreenManager>._.ShowConfirmAction(Confirm);
			}
		}else{
			// Rolls back the price subtracted above when the fence could not be placed (none was
			// subtracted while free fences were left).
			if(freebordersleft<=0){
				foreach(KeyValuePair<RessourceType, int>  price in action.PayDictionary){
					accumulatedCosts.Ressources[price.Key] += price.Value;
				}
			}
		}
	}
	
	// A border was selected in the PlayerArea and has to be removed
	public void RemoveBorder( int id ) {

        // The area is chosen from PlacingPlayer the same way Tryborder chooses it from its
        // parameter.
        PlayerAreaManager manager = zfMonoBehaviourSingleton<MainGameScreenManager>._.LeftPlayArea;
        if(PlacingPlayer.Id != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
                manager = zfMonoBehaviourSingleton<MainGameScreenManager>._.RightPlayArea;

        // Only fences placed during this action can be removed.
        if (!newBorderGuids.Contains( id )){
			return;
		}
		
		newBorderGuids.Remove( id );
        manager.GuidsToBordersGOs[id].RemoveBorder();

		borderleft++;
		accumulatedCosts.Borders++;
		
		var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		PlaceBorderAction action = (PlaceBorderAction)game.PlayerRoundDescriptions[PlacingPlayer.Id].ActionToComplete;

		bool freeborder=false;
		// The price is refunded. If a resource then rises above zero, the removed fence was not
		// paid for, so the total is clamped and a free fence is returned. Example: price 2, total
		// -2 becomes 0, so it was paid; total 0 becomes 2, which is clamped to 0 and
		// freebordersleft++. The refund does not depend on which id was removed.
		foreach(KeyValuePair<RessourceType, int>  price in action.PayDictionary){
			accumulatedCosts.Ressources[price.Key] += price.Value;
			if(accumulatedCosts.Ressources[price.Key]>0){
				accumulatedCosts.Ressources[price.Key] = 0;
				freeborder=true;
			}
		}

		if(freeborder){
			freebordersleft++;
		}
		
		UpdateInteractionSpace();
		zfMonoBehaviourSingleton<MainGameScreenManager>._.TryHUD(PlacingPlayer.Id, accumulatedCosts, 0);

		// Unlike Tryborder, this does not check the tutorial rules before showing Confirm.
		if(newBorderGuids.Count>0){
			zfMonoBehaviourSingleton<MainGameScreenManager>._.ShowConfirmAction(Confirm);
		}else{
			zfMonoBehaviourSingleton<MainGameScreenManager>._.HideUndo();
		}
	}
	
	public void RemoveAllBorders(){
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Undo");
		PlayerAreaManager manager = zfMonoBehaviourSingleton<MainGameScreenManager>._.LeftPlayArea;
        if (PlacingPlayer.Id != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
                manager = zfMonoBehaviourSingleton<MainGameScreenManager>._.RightPlayArea;

        // Each fence removed gives back one placement.
        foreach(int id in newBorderGuids){
			manager.GuidsToBordersGOs[id].RemoveBorder();
			borderleft++;
		}
		// Free fences and costs are reset to their Init values, not refunded one by one.
		freebordersleft = startingfreeborders;
		accumulatedCosts = new RessourcePool();
		newBorderGuids.Clear();
		
		UpdateInteractionSpace();
		zfMonoBehaviourSingleton<MainGameScreenManager>._.UpdateHUDInfos(false);
	}
	
	/// <summary>
	/// Targets are switched off first, so they stay off even when the tutorial check below returns
	/// without confirming.
	/// </summary>
	public void Confirm() {
        foreach (BorderGO borderGO in zfMonoBehaviourSingleton<MainGameScreenManager>._.GuidToPlayAreas[PlacingPlayer.Id].GuidsToBordersGOs.Values)
        {
            borderGO.EnableTarget(false);
        }

        // In the tutorial, confirming succeeds only with the exact fence sets that Tryborder
        // requires; any other set returns without sending anything.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
        {
            if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 28 &&
                newBorderGuids.Contains(28) &&
                newBorderGuids.Contains(24) &&
                newBorderGuids.Contains(29) && newBorderGuids.Count == 3)
            {
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
            }
            else if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 55 &&
				newBorderGuids.Contains(19) &&
				newBorderGuids.Contains(7) &&
				newBorderGuids.Contains(23) && newBorderGuids.Count == 3)
            {
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
            }
            else
            {
                return;
            }
        }

		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Confirm");
		Clear();
		zfMonoBehaviourSingleton<MainGameScreenManager>._.HideUndo();

		// The list is sent as it is and not cleared here; the next Init clears it.
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionPlaceObject(PlacingPlayer.Id, newBorderGuids);

		// The end-turn button appears only while the player still has unplaced animals.
		if(PlayerController.GetUnplacedAnimals(PlacingPlayer).Count>0){
			zfMonoBehaviourSingleton<MainGameScreenManager>._.ShowEndTurn();
		}
	}

	//---------------------------------------
	// MANAGEMENT
	//---------------------------------------

}
