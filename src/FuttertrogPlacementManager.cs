/*
 * Runs the feeding-trough placement step for one player. Init sets the trough counts and the price
 * table. Each call to TryTrog then checks the price against the player's farm stock, places a
 * preview on a farm field and rebuilds the counter HUD. RemoveAllTrogs undoes every preview placed
 * since Init. Confirm sends the chosen field ids to the MessageManager. Init must run first,
 * because it creates accumulatedCosts and resets the shared counters that TryTrog, RemoveAllTrogs
 * and Confirm read.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FuttertrogPlacementManager : zfMonoBehaviourSingleton<FuttertrogPlacementManager>
{
	public void Clear()
	{
		// Children are gathered into a list first so the transform's child set is not changed
		// while it is being enumerated; any child whose name contains "AP" is kept.
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in base.transform)
		{
			if (!child.name.Contains("AP"))
			{
				list.Add(child.gameObject);
			}
		}
		foreach (GameObject child in list)
		{
			TrashMan.despawn(child);
		}
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideEndTurn();
	}

	public void Init(Dictionary<RessourceType, int> payDictionary, Player player, int trogtoplace, int freeamount)
	{
		// Both trough counters start from the given values. startingfreetrog keeps the free count
		// so RemoveAllTrogs can restore it.
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.GuidToPlayAreas[player.Id].ActivateRowRaycasts();
		this.trogleft = trogtoplace;
		this.startingfreetrog = (this.freetrogleft = freeamount);
		this.currentPayDictionary = payDictionary;
		this.newTrogGuids.Clear();
		this.accumulatedCosts = new RessourcePool();
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionType = InteractionType.Futtertrog;
		this.PlacingPlayer = player;
		this.UpdateInteractionSpace();
	}

	/// <summary>
	/// Rebuilds the counter from scratch on every call. Clear runs before the spawn, so only one
	/// counter child exists at a time.
	/// </summary>
	private void UpdateInteractionSpace()
	{
		GameObject futtertrogHUD = zfMonoBehaviourSingleton<PrefabHolder>.Instance.FuttertrogHUD;
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideEndTurn();
		GameObject prefab = this.FreeFutterTrogPrefab;
		// The wood-priced counter is used only once no free troughs remain and the price table
		// includes Wood; otherwise the free-trough counter prefab is shown.
		if (this.freetrogleft <= 0 && this.currentPayDictionary.ContainsKey(RessourceType.Wood))
		{
			prefab = this.WoodForFutterTrogPrefab;
		}
		this.Clear();
		GameObject counter = TrashMan.spawn(prefab);
		counter.transform.localScale = new Vector3(1f, 1f, 1f);
		counter.transform.SetParent(base.transform, false);
		counter.transform.localPosition = new Vector3(0f, 0f, 0f);
		// The label shows the free troughs while any are left, and the total remaining troughs
		// after that.
		if (this.freetrogleft > 0)
		{
			counter.GetComponent<BorderAmountLabel>().AmountText.text = this.freetrogleft.ToString();
		}
		else
		{
			counter.GetComponent<BorderAmountLabel>().AmountText.text = this.trogleft.ToString();
		}
		// The draggable trough HUD is attached to the counter's last child only while troughs
		// remain to be placed.
		if (this.trogleft > 0)
		{
			GameObject troughHUD = TrashMan.spawn(futtertrogHUD);
			troughHUD.transform.localScale = new Vector3(1f, 1f, 1f);
			troughHUD.transform.SetParent(counter.transform.GetChild(counter.transform.childCount - 1), false);
			troughHUD.transform.localPosition = new Vector3(0f, 0f, 0f);
			troughHUD.name = "FuttertrogHUD";
		}
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideConfirm();
	}

	public void TryTrog(Guid playerid, int fieldid)
	{
		// A field that already got a trough in this session is ignored, so a repeated drop on the
		// same field places nothing and changes no cost.
		if (this.newTrogGuids.Contains(fieldid))
		{
			return;
		}
		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.@_.GetCurrentGameData().Data;
		PlaceFutterTrogAction placeFutterTrogAction = (PlaceFutterTrogAction)game.PlayerRoundDescriptions[playerid].ActionToComplete;
		bool canAfford = true;
		Player player = game.Players[playerid];
		// Player discounts reduce each price, clamped at zero. For example, a price of Wood 2 with
		// a Wood discount of 3 gives 2 - 3 = -1, which is clamped to 0.
		Dictionary<RessourceType, int> costs = new Dictionary<RessourceType, int>(placeFutterTrogAction.PayDictionary);
		foreach (KeyValuePair<RessourceType, int> price in placeFutterTrogAction.PayDictionary)
		{
			int cost = price.Value;
			if (player.Discounts.ContainsKey(price.Key))
			{
				cost -= player.Discounts[price.Key];
				if (cost < 0)
				{
					cost = 0;
				}
				costs[price.Key] = cost;
			}
		}
		// accumulatedCosts holds a running negative total of what the placed troughs cost.
		// Example: with 3 wood in the farm and -2 already accumulated, a cost of 2 makes -4, and 3
		// + (-4) < 0 means the player cannot afford it.
		if (this.freetrogleft <= 0)
		{
			foreach (KeyValuePair<RessourceType, int> cost in costs)
			{
				if (!this.accumulatedCosts.Ressources.ContainsKey(cost.Key))
				{
					this.accumulatedCosts.Ressources[cost.Key] = 0;
				}
				this.accumulatedCosts.Ressources[cost.Key] -= cost.Value;
				if (player.Farm.RessourcePool.Ressources[cost.Key] + this.accumulatedCosts.Ressources[cost.Key] < 0)
				{
					canAfford = false;
				}
			}
		}
		if (this.trogleft >= 1 && canAfford)
		{
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Futtertrog");
			// freetrogleft keeps dropping below zero once the free troughs are used up; the checks
			// elsewhere use <= 0, so negative values act as "none free".
			this.freetrogleft--;
			this.trogleft--;
			this.newTrogGuids.Add(fieldid);
			PlayerAreaManager playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.@_.LeftPlayArea;
			// The preview is drawn on the left play area when the player is the one mapped to the
			// left border, and on the right play area otherwise.
			if (playerid != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
			{
				playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.@_.RightPlayArea;
			}
			playerAreaManager.GuidsToFarmFieldGOs[fieldid].TestFuttertrog();
			this.UpdateInteractionSpace();
			zfMonoBehaviourSingleton<MainGameScreenManager>.@_.TryHUD(playerid, this.accumulatedCosts, 0);
			zfMonoBehaviourSingleton<MainGameScreenManager>.@_.ShowUndoAction(new Action(this.RemoveAllTrogs));
			zfMonoBehaviourSingleton<MainGameScreenManager>.@_.ShowConfirmAction(new Action(this.Confirm));
			return;
		}
		// This runs only when the placement is refused. It adds each cost back to
		// accumulatedCosts.
		foreach (KeyValuePair<RessourceType, int> cost in costs)
		{
			this.accumulatedCosts.Ressources[cost.Key] += cost.Value;
		}
	}

	public void RemoveAllTrogs()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Undo");
		PlayerAreaManager playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.@_.LeftPlayArea;
		if (this.PlacingPlayer.Id != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
		{
			playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.@_.RightPlayArea;
		}
		// Each removed preview gives one trough back to trogleft. The free count, the cost total
		// and the field list are then reset to their state right after Init.
		foreach (int key in this.newTrogGuids)
		{
			playerAreaManager.GuidsToFarmFieldGOs[key].RemoveGhost(this.PlacingPlayer.Id);
			this.trogleft++;
		}
		this.freetrogleft = this.startingfreetrog;
		this.accumulatedCosts = new RessourcePool();
		this.newTrogGuids.Clear();
		this.UpdateInteractionSpace();
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.UpdateHUDInfos(false);
	}

	public void Confirm()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Confirm");
		if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
		{
			// In the tutorial, Confirm is accepted only at step 40 with a single trough on field
			// 9, or at step 64 with a single trough on field 0.
			if ((!this.newTrogGuids.Contains(9) || this.newTrogGuids.Count != 1 || zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 40) && (!this.newTrogGuids.Contains(0) || this.newTrogGuids.Count != 1 || zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 64))
			{
				return;
			}
			zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
		}
		// The HUD is cleared before the request goes out. newTrogGuids, which holds the field ids
		// placed in this session, is sent as the placed objects.
		this.Clear();
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideUndo();
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionPlaceObject(this.PlacingPlayer.Id, this.newTrogGuids);
		// End turn is offered only while the player still has unplaced animals.
		if (PlayerController.GetUnplacedAnimals(this.PlacingPlayer).Count > 0)
		{
			zfMonoBehaviourSingleton<MainGameScreenManager>.@_.ShowEndTurn();
		}
	}

	[SerializeField]
	private GameObject WoodForFutterTrogPrefab;

	[SerializeField]
	private GameObject FreeFutterTrogPrefab;

	/// <summary>
	/// Negative running total per resource of the cost of the troughs placed so far; reset by Init
	/// and RemoveAllTrogs.
	/// </summary>
	private RessourcePool accumulatedCosts;

	/// <summary>
	/// Troughs still to place, free or paid.
	/// </summary>
	private int trogleft;

	private int startingfreetrog;

	private int freetrogleft;

	/// <summary>
	/// Field ids of the troughs placed since Init.
	/// </summary>
	private List<int> newTrogGuids = new List<int>();

	private Dictionary<RessourceType, int> currentPayDictionary;

	[HideInInspector]
	public Player PlacingPlayer;
}
