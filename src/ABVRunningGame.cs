/*
 * Renders one tile in the running-games list. Init sets the tile from a Game: buttons, opponent
 * name and picture, and turn number. For non-friendly games it also shows the pending-action or
 * ended state, and for both players it shows bars scaled by their placed animals. The expansion
 * slots show either the entries of AllBuildings after the seventh or, through AddAdditionalInfo,
 * the buildings named in ABVAdditionalGameData. Icons come from the TrashMan pool,
 * ResetSpecialBuildings returns them before a new showing, and clicking an icon opens the building
 * info screen.
 */
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Model;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using System;
using System.Collections.Generic;

public class ABVRunningGame : RunningGameBase<Game, Player, Statistics>
{
    public ABVRunningGame()
    {
    }

    /// <summary>
    /// infocus only toggles the Focus object; the accept and reject buttons are always hidden and
    /// surrender always shown here.
    /// </summary>
    public override void Init(Game g, bool infocus)
    {
        this.SetVisibilityAdditionalElements(true);
        this.updatetime = true;
        this.AcceptButton.gameObject.SetActive(false);
        this.RejectButton.gameObject.SetActive(false);

        this.SurrenderButton.gameObject.SetActive(true);
        this.VictoryButton.gameObject.SetActive(false);
        this.Focus.SetActive(infocus);
        this.game = g;
        this.Gametype.text = LocalizationManager.GetTermTranslation(g.MetaGameInfos.GameType.ToString());

        // The opponent is the last player whose id differs from the account id set by
        // ABVOnlinePlayManager; if no player differs, the dictionary's last entry is used.
        this.opponent = null;
        foreach (KeyValuePair<Guid, Player> pair in g.Players)
        {
            if (pair.Value.Id != zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id)
            {
                this.opponent = pair.Value;
            }
        }
        if (this.opponent == null)
        {
            this.opponent = g.Players.Last().Value;
        }

        this.OppenentName.text = this.opponent.Name;
        // Defaults are written into the player object itself, so they stay on the stored game.
        if (this.opponent.ImageUrl == null)
        {
            this.opponent.ImageUrl = "abv_std";
        }
        if (this.opponent.Name == null)
        {
            this.opponent.Name = "NoName";
        }

        string image = this.opponent.ImageUrl;
        // A name containing a parenthesis is handled as an AI player: the trimmed name's position
        // in AINames picks the image, e.g. position 2 gives "AI_2"; a name not in the list gives
        // index -1 and "AI_-1".
        if (this.opponent.Name.Contains("("))
        {
            string name = ParameterHolder.TrimAIName(this.opponent.Name);
            int index = Array.IndexOf(zfMonoBehaviourSingleton<ParameterHolder>._.AINames, name);
            image = "AI_" + index;
        }

        // The picture is assigned only when the texture promise completes, so until then the tile
        // keeps whatever texture it had.
        ProfileManagerBase.GetProfileImage(image).Done(delegate (Texture t)
        {
            this.OpponentRawImage.texture = t;
        });
        
        // CurrentRound is zero-based with -1 meaning not started, so round 0 shows as "Turn 1".
        if (g.CurrentRound != -1)
        {
            this.Turn.text = ScriptLocalization.Get("Turn") + " " + (g.CurrentRound + 1).ToString("0");
        }
        else
        {
            this.Turn.text = "Game not started yet";
        }

        if (this.game.MetaGameInfos.GameType != GameType.Friendly)
        {
            if (!this.game.MetaGameInfos.GameEnded)
            {
                this.TimeLeft.gameObject.SetActive(true);
                this.ActionPending.gameObject.SetActive(true);
                // The local player has to act whenever the current player is not the opponent,
                // shown in green; otherwise white while waiting for the opponent.
                bool actionPending = g.CurrentPlayer != this.opponent.Id;
                if (actionPending)
                {
                    this.ActionPending.text = ScriptLocalization.Get("Waiting for Action");
                    this.ActionPending.color = Color.green;
                }
                else
                {
                    this.ActionPending.text = ScriptLocalization.Get("Waiting for Opponent");
                    this.ActionPending.color = Color.white;
                }
            }
            else
            {
                this.TimeLeft.gameObject.SetActive(false);
                this.ActionPending.gameObject.SetActive(true);
                this.ActionPending.color = Color.cyan;
                this.ActionPending.text = ScriptLocalization.Get("Game Ended");
            }
        }
        else
        {
            this.TimeLeft.gameObject.SetActive(false);
            this.ActionPending.gameObject.SetActive(false);
        }

        // Friendly games hide the time left, so the timer is updated only for the other game
        // types.
        if (this.game.MetaGameInfos.GameType != GameType.Friendly)
        {
            UpdateTime();
        }

        //Visuals
        Player myPlayer = this.game.Players[this.game.PlayerOneID];
        // Each bar height is the animal count times a fixed factor, capped at 1: 5 pigs give
        // 0.4545, 12 pigs give 1.09, which is capped to 1; horses, cows and sheep use their own
        // factors, and these P1 bars read PlayerOneID's farm.
        float width = 0.09090909f * myPlayer.Farm.PlacedAnimals[AnimalType.Pig];
        if (width > 1)
        {
            width = 1;
        }
        this.P1Pigs.transform.localScale = new Vector3(1f, width, 1f);

        width = 0.11111111f * myPlayer.Farm.PlacedAnimals[AnimalType.Horse];
        if (width > 1)
        {
            width = 1;
        }
        this.P1Horses.transform.localScale = new Vector3(1f, width, 1f);


        width = 0.1f * myPlayer.Farm.PlacedAnimals[AnimalType.Cow];
        if (width > 1)
        {
            width = 1;
        }
        this.P1Cows.transform.localScale = new Vector3(1f, width, 1f);


        width = 0.07692308f * myPlayer.Farm.PlacedAnimals[AnimalType.Sheep];
        if (width > 1)
        {
            width = 1;
        }
        this.P1Sheeps.transform.localScale = new Vector3(1f, width, 1f);

        // The P2 bars read PlayerTwoID's farm with the same factors and cap.
        Player otherPlayer = this.game.Players[this.game.PlayerTwoID];
        width = 0.09090909f * otherPlayer.Farm.PlacedAnimals[AnimalType.Pig];
        if (width > 1)
        {
            width = 1;
        }
        this.P2Pigs.transform.localScale = new Vector3(1f, width, 1f);

        width = 0.11111111f * otherPlayer.Farm.PlacedAnimals[AnimalType.Horse];
        if (width > 1)
        {
            width = 1;
        }
        this.P2Horses.transform.localScale = new Vector3(1f, width, 1f);

        width = 0.1f * otherPlayer.Farm.PlacedAnimals[AnimalType.Cow];
        if (width > 1)
        {
            width = 1;
        }
        this.P2Cows.transform.localScale = new Vector3(1f, width, 1f);

        width = 0.07692308f * otherPlayer.Farm.PlacedAnimals[AnimalType.Sheep];
        if (width > 1)
        {
            width = 1;
        }
        this.P2Sheeps.transform.localScale = new Vector3(1f, width, 1f);

        // Entries of AllBuildings after the first seven are shown as expansions in the
        // dictionary's enumeration order: entry 7 goes to slot 0, entry 8 to slot 1, and so on.
        if (this.game.AllBuildings.Count > 7)
        {
            ResetSpecialBuildings();
            for (int index = 7; index < this.game.AllBuildings.Count; index++)
            {
                BuildingType buildingtype = this.game.AllBuildings.ElementAt(index).Key;
                this.SpecialBuildingNames[index - 7].text = ScriptLocalization.Get("Building" + buildingtype + "_Name");

                // Icons are pooled instances with dragging turned off; the fixed anchor, size and
                // scale place them inside the slot.
                GameObject icon = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetBuildingHUD(buildingtype), default(Vector3), default(Quaternion));
                icon.GetComponent<HUDObjectDragHandler>().enabled = false;
                RectTransform rectTransform = icon.GetComponent<RectTransform>();
                icon.transform.SetParent(this.SpecialBuildings[index - 7]);
                rectTransform.anchoredPosition = new Vector2(30f, -27f);
                rectTransform.sizeDelta = new Vector2(60f, 60f);
                icon.transform.localScale = new Vector3(1f, 1f, 1f);

                // A Button is added only if the prefab has none, and old listeners are cleared
                // because a pooled icon can carry those from its last use.
                Button button = icon.GetComponent<Button>();
                if (button == null)
                {
                    button = icon.AddComponent<Button>();
                }

                button.onClick.RemoveAllListeners();
                // buildingtype is declared inside the loop, so each delegate captures its own
                // building.
                button.onClick.AddListener(delegate { InfoClicked(buildingtype); });
            }
        }
        else
        {
            // Without expansions every slot and name is hidden and only the first name shows "No
            // Expansion"; ResetSpecialBuildings shows them again at the next showing that has
            // buildings.
            foreach (RectTransform rt in this.SpecialBuildings)
            {
                rt.gameObject.SetActive(false);
            }
            foreach (Text t in this.SpecialBuildingNames)
            {
                t.gameObject.SetActive(false);
            }
            this.SpecialBuildingNames[0].gameObject.SetActive(true);
            this.SpecialBuildingNames[0].text = ScriptLocalization.Get("No Expansion");
        }
    }
    /// <summary>
    /// Tiles are shown again (a game's update, a reused tile): every building slot and name is
    /// shown, also after a showing without expansions hid them, and the icons of the last showing
    /// go back to the pool.
    /// </summary>
    private void ResetSpecialBuildings()
    {
        foreach (RectTransform rt in this.SpecialBuildings)
        {
            rt.gameObject.SetActive(true);
            // Only children carrying HUDObjectDragHandler are despawned, which matches the icons
            // spawned by Init and AddAdditionalInfo.
            foreach (HUDObjectDragHandler icon in rt.GetComponentsInChildren<HUDObjectDragHandler>())
            {
                TrashMan.despawn(icon.gameObject);
            }
        }
        foreach (Text t in this.SpecialBuildingNames)
        {
            t.gameObject.SetActive(true);
        }
    }

    private void InfoClicked(BuildingType buildingtype)
    {
        zfMonoBehaviourSingleton<InfoScreen>.Instance.ShowBuildingInfo(buildingtype);
    }

    /// <summary>
    /// Second way to fill the expansion slots: the data is cast to ABVAdditionalGameData, and each
    /// SelectedBuildings entry is a BuildingType name parsed with Enum.Parse.
    /// </summary>
    protected override void AddAdditionalInfo(IAdditionalGameData additionalGameData)
    {
        ABVAdditionalGameData abvData = (ABVAdditionalGameData)additionalGameData;
        if (abvData.SelectedBuildings.Count == 0)
        {
            foreach (RectTransform rt in this.SpecialBuildings)
            {
                rt.gameObject.SetActive(false);
            }
            foreach(Text t in this.SpecialBuildingNames)
            {
                t.gameObject.SetActive(false);
            }
            this.SpecialBuildingNames[0].gameObject.SetActive(true);
            this.SpecialBuildingNames[0].text = ScriptLocalization.Get("No Expansion");
        }
        else
        {
            ResetSpecialBuildings();
            // Slots are filled from index 0 here, e.g. the third selected building goes to slot 2,
            // unlike the offset of seven in Init.
            for (int index = 0; index < abvData.SelectedBuildings.Count; index++)
            {
                string building = abvData.SelectedBuildings[index];
                this.SpecialBuildingNames[index].text = ScriptLocalization.Get("Building" + building + "_Name");


                GameObject icon = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetBuildingHUD((BuildingType)Enum.Parse(typeof(BuildingType), building)), default(Vector3), default(Quaternion));
                icon.GetComponent<HUDObjectDragHandler>().enabled = false;
                RectTransform rectTransform = icon.GetComponent<RectTransform>();
                icon.transform.SetParent(this.SpecialBuildings[index]);
                rectTransform.anchoredPosition = new Vector2(30f, -27f);
                rectTransform.sizeDelta = new Vector2(60f, 60f);
                icon.transform.localScale = new Vector3(1f, 1f, 1f);

                Button button = icon.GetComponent<Button>();
                if (button == null)
                {
                    button = icon.AddComponent<Button>();
                }

                button.onClick.RemoveAllListeners();
                // The delegate captures the loop's string and parses it again on each click.
                button.onClick.AddListener(delegate { InfoClicked((BuildingType)Enum.Parse(typeof(BuildingType), building)); });
            }
        }
    }

    /// <summary>
    /// Both players' bar groups are shown or hidden together; Init always shows them.
    /// </summary>
    protected override void SetVisibilityAdditionalElements(bool visible)
    {
        this.P1DataParent.SetActive(visible);
        this.P2DataParent.SetActive(visible);
    }
    public GameObject P1DataParent;
    public Image P1Pigs;
    public Image P1Horses;
    public Image P1Cows;
    public Image P1Sheeps;
    public GameObject P2DataParent;
    public Image P2Pigs;
    public Image P2Horses;
    public Image P2Cows;
    public Image P2Sheeps;
    /// <summary>
    /// SpecialBuildings and SpecialBuildingNames share an index, one name per slot, and are filled
    /// from the same loop index.
    /// </summary>
    public RectTransform[] SpecialBuildings;
    public Text[] SpecialBuildingNames;
}
