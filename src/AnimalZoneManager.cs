/*
 * Refreshes the unplaced-animal HUD for one player. A player who is not local hides all four drag
 * handles, and CurrentPlayer is left unchanged. For a local player, the counts are written only
 * for the types present, and only their handles are shown. If any type is present, a screen
 * transition plays toward the side where that player's area sits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Assets.Scripts.GameScreen;


public class AnimalZoneManager : zfMonoBehaviourSingleton<AnimalZoneManager>
{
    [SerializeField]
    private Text CowAmountText;

    [SerializeField]
    private Text SheepAmountText;

    [SerializeField]
    private Text HorseAmountText;

    [SerializeField]
    private Text PigAmountText;

    [SerializeField]
    private AnimalHUDDragHandler CowDragHandler;

    [SerializeField]
    private AnimalHUDDragHandler SheepDragHandler;

    [SerializeField]
    private AnimalHUDDragHandler HorseDragHandler;

    [SerializeField]
    private AnimalHUDDragHandler PigDragHandler;

    /// <summary>
    /// The last local player passed to UpdateInfo; updates for players who are not local leave it
    /// as it was.
    /// </summary>
    public Player CurrentPlayer;

    public void UpdateInfo(Player player)
    {
        if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().LocalPlayers.Contains(player.Id))
        {
            HideAll();
            return;
        }

        CurrentPlayer = player;
        var animals = PlayerController.GetUnplacedAnimals(player);
        // A type missing from the dictionary keeps its old text, but its handle is hidden further
        // down, so the stale number is not seen.
        if (animals.ContainsKey(AnimalType.Cow))
        {
            CowAmountText.text = animals[AnimalType.Cow].ToString();
        }
        if (animals.ContainsKey(AnimalType.Sheep))
        {
            SheepAmountText.text = animals[AnimalType.Sheep].ToString();
        }
        if (animals.ContainsKey(AnimalType.Horse))
        {
            HorseAmountText.text = animals[AnimalType.Horse].ToString();
        }
        if (animals.ContainsKey(AnimalType.Pig))
        {
            PigAmountText.text = animals[AnimalType.Pig].ToString();
        }

        CowDragHandler.gameObject.SetActive(animals.ContainsKey(AnimalType.Cow));
        SheepDragHandler.gameObject.SetActive(animals.ContainsKey(AnimalType.Sheep));
        HorseDragHandler.gameObject.SetActive(animals.ContainsKey(AnimalType.Horse));
        PigDragHandler.gameObject.SetActive(animals.ContainsKey(AnimalType.Pig));

        // For example, {Cow: 2} shows "2" on the cow handle, hides the other three and plays a
        // transition; an empty dictionary hides all four and plays none.
        var show = animals.Count > 0;

        if (show)
        {
            var playerArea = MainGameScreenManager.Instance.GuidToPlayAreas[player.Id];
            // Any area other than LeftPlayArea is treated as the right farm.
            if (playerArea == MainGameScreenManager.Instance.LeftPlayArea)
                zfTransitionQueueManager.Instance.Play("ToLeftFarm");
            else
                zfTransitionQueueManager.Instance.Play("ToRightFarm");
        }
    }

    /// <summary>
    /// Only the handles are deactivated; the count texts keep their values until the next
    /// UpdateInfo.
    /// </summary>
    public void HideAll()
    {
        CowDragHandler.gameObject.SetActive(false);
        SheepDragHandler.gameObject.SetActive(false);
        HorseDragHandler.gameObject.SetActive(false);
        PigDragHandler.gameObject.SetActive(false);
    }
}
