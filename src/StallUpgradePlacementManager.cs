/*
 * Lets a player place a fixed number of stall upgrades on farm fields by dragging a HUD token.
 * Each placement is shown as a ghost building. The upgrades are confirmed together or undone
 * together. Init must run first: it resets the count left, the placed fields and the running cost,
 * then calls UpdateInteractionSpace, which respawns the token while upgrades remain. TryUpgrade
 * records a field and adds its price to the shown cost. RemoveAllUpgrades reverses all placements,
 * and Confirm sends the placed field ids to the message layer.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StallUpgradePlacementManager : zfMonoBehaviourSingleton<StallUpgradePlacementManager>
{
    [HideInInspector]
    public Player PlacingPlayer;
    [SerializeField]
    private GameObject buildingAmountPrefab;

    /// <summary>
    /// Despite the name, holds the farm field ids that already carry a ghost upgrade, in placement
    /// order.
    /// </summary>
    private List<int> newBuildingsGuid = new List<int>();
    private int buildingleft;

    private BuildingType currentBuildingType;
    /// <summary>
    /// Holds the prices as negative amounts so the HUD can show them as costs.
    /// </summary>
    private RessourcePool accumulatedCosts;
    private Dictionary<RessourceType, int> currentPayDictionary;

    /// <summary>
    /// Also hides the end-turn control, so every refresh of the token hides it until Confirm shows
    /// it again.
    /// </summary>
    public void Clear()
    {
        List<GameObject> todel = new List<GameObject>();

        foreach (Transform child in transform)
        {
            if (!child.name.Contains("AP"))
            {
                todel.Add(child.gameObject);
            }
        }

        foreach (var delGo in todel)
        {
            TrashMan.despawn(delGo);
        }

        MainGameScreenManager._.HideEndTurn();
    }

    public void Init(Dictionary<RessourceType, int> payDictionary, Player player, BuildingType buildingType, int buildingamount)
    {
        // Enables row raycasts on this player's play area, so the dragged token can hit its farm
        // rows.
        MainGameScreenManager._.GuidToPlayAreas[player.Id].ActivateRowRaycasts();
        currentPayDictionary = payDictionary;
        currentBuildingType = buildingType;
        this.buildingleft = buildingamount;
        this.newBuildingsGuid.Clear();
        this.accumulatedCosts = new RessourcePool();

        PlacingPlayer = player;

        MainGameScreenManager.Instance.InteractionType = InteractionType.StallUpgrade;
        UpdateInteractionSpace();

    }

    private void UpdateInteractionSpace()
    {
        Clear();

        GameObject prefab = null;

        // Only Liegestallung and Stallung have a token prefab here.
        switch (currentBuildingType)
        {
            case BuildingType.Liegestallung:
                prefab = zfMonoBehaviourSingleton<PrefabHolder>.Instance.LiegestallungHUD;
                break;
            case BuildingType.Stallung:
                prefab = zfMonoBehaviourSingleton<PrefabHolder>.Instance.StallungHUD;
                break;
        }

        // When the count reaches zero, no token is spawned, so no more upgrades can be dragged.
        if (this.buildingleft > 0)
        {

            GameObject go = TrashMan.spawn(prefab, new Vector3(), new Quaternion());
            go.name = prefab.name;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3();
        }

        // Confirm is hidden on each refresh; TryUpgrade shows it again after a placement.
        MainGameScreenManager._.HideConfirm();
    }

    public void TryUpgrade(Guid playerid, int fieldid, string buildingidentifier)
    {
        // A field that already has a ghost upgrade is ignored, so it cannot be counted or charged
        // twice.
        if (this.newBuildingsGuid.Contains(fieldid))
        {
            return;
        }

        // Returns the dragged token to its waiting state and makes it receive raycasts again.
        HUDObjectDragHandler.draggedObject.DragState = DragState.Waiting;
        HUDObjectDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

        Game data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        UpgradeStallAction payable = (UpgradeStallAction)data.PlayerRoundDescriptions[playerid].ActionToComplete;

        // Reads the price from the player's pending UpgradeStallAction and subtracts it for each
        // placement. Example: a price of Wood 2 placed twice gives Wood -4.
        foreach (var ressources in payable.PayDictionary)
        {
            if (!this.accumulatedCosts.Ressources.ContainsKey(ressources.Key))
            {
                this.accumulatedCosts.Ressources[ressources.Key] = 0;
            }
            this.accumulatedCosts.Ressources[ressources.Key] -= ressources.Value;
        }

        // The upper bound is exclusive for ints, so this plays Construction0 or Construction1.
        int randnum = UnityEngine.Random.Range(0, 2);
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Construction" + randnum);

        buildingleft--;

        this.newBuildingsGuid.Add(fieldid);

        // The left-side player's farm lives in the left play area, so any other player uses the
        // right one.
        PlayerAreaManager area = MainGameScreenManager._.LeftPlayArea;
        if (playerid != MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left])
        {
            area = MainGameScreenManager._.RightPlayArea;
        }

        area.GuidsToFarmFieldGOs[fieldid].TestBuilding(buildingidentifier);
        this.UpdateInteractionSpace();
        MainGameScreenManager._.TryHUD(playerid, this.accumulatedCosts, 5);
        MainGameScreenManager._.ShowUndoAction(this.RemoveAllUpgrades);
        MainGameScreenManager._.ShowConfirmAction(this.Confirm);
    }

    /// <summary>
    /// Gives back one to the count for each ghost removed, then clears the placed fields and the
    /// cost and respawns the token.
    /// </summary>
    public void RemoveAllUpgrades()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Undo");
        PlayerAreaManager area = MainGameScreenManager._.LeftPlayArea;
        if (PlacingPlayer.Id != MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left])
        {
            area = MainGameScreenManager._.RightPlayArea;
        }

        foreach (int ghostguid in this.newBuildingsGuid)
        {
            area.GuidsToFarmFieldGOs[ghostguid].RemoveGhost(this.PlacingPlayer.Id);
            buildingleft++;
        }

        this.accumulatedCosts = new RessourcePool();
        this.newBuildingsGuid.Clear();
        this.UpdateInteractionSpace();
        MainGameScreenManager._.UpdateHUDInfos(false);
    }

    public void Confirm()
    {

        if (MainGameScreenManager._.InTutorial)
        {
            // In the tutorial, Confirm only proceeds at step 70 when field 0 is the single
            // placement; otherwise it returns with nothing sent.
            if (this.newBuildingsGuid.Contains(0) && this.newBuildingsGuid.Count == 1 && MainGameScreenManager._.TutorialStep == 70)
            {
                MainGameScreenManager._.AdvanceTutorial();
            }
            else
            {
                return;
            }
        }
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Confirm");
        Clear();
        MainGameScreenManager._.HideUndo();
        MessageManager.Instance.RequestCompleteActionPlaceObject(PlacingPlayer.Id, this.newBuildingsGuid);

        // End turn is offered again only while the player still has animals left to place.
        if (PlayerController.GetUnplacedAnimals(PlacingPlayer).Count > 0)
        {
            MainGameScreenManager._.ShowEndTurn();
        }
    }
}
