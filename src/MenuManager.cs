/*
 * Adapts the base menu screen to ABV. Setup shows the extra backgrounds and hides the game
 * screen's extra canvas. CreateAdditionalGameData builds a new game's settings from the choices
 * stored in PlayerPrefs. When a local or custom game starts and the internet connection is
 * verified, an analytics event with those settings is sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets._GarvoVoLibs.Net;
using Assets._DDNetSharedScripts.Analytics;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.Logic.ABV.Analytics;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using UnityEngine;

public class MenuManager : MenuScreenManagerBase<Game, Player, Statistics>
{
    public GameObject AdditionalBackgrounds;

    protected override void AdditionalSetup()
    {
        AdditionalBackgrounds.SetActive(true);
        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdditionalCanvas.SetActive(false);
    }

    protected override IAdditionalGameData CreateAdditionalGameData(bool stripped)
    {
        // Base setup without the expansion: 4 field expansions, 10 troughs, 8 rounds, 3 workers, 4
        // stalls and no extra buildings.
        var data = new ABVAdditionalGameData
                   {
                       FarmFieldExpansions = 4,
                       FutterTrogCount = 10,
                       RoundAmount = 8,
                       SelectedBuildings = new List<string>(),
                       StallStallungen = 4,
                       WorkersAmount = 3
                   };

        // The custom choice wins over the expansion choice. Both raise field expansions and stalls
        // by one, from 4 to 5, but custom adds only the expansion buildings whose own pref is 1,
        // while the expansion choice adds all of them.
        if (PlayerPrefs.GetInt("CustomSelected", 0) == 1)
        {
            data.FarmFieldExpansions += 1;
            data.StallStallungen += 1;
            foreach (var building in BuildingController.GetExpansion1Buildings())
            {
                if (PlayerPrefs.GetInt(building, 0) == 1)
                {
                    data.SelectedBuildings.Add(building);
                }
            }
        }
        else if (PlayerPrefs.GetInt("Expansion1Selected") == 1)
        {
            data.FarmFieldExpansions += 1;
            data.StallStallungen += 1;
            data.SelectedBuildings.AddRange(BuildingController.GetExpansion1Buildings());
        }

        return data;
    }

    protected override void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType)
    {
        var data = (ABVAdditionalGameData) addData;
        // Without a verified connection no event is built or sent.
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            // DeviceId is parsed with the Guid constructor, which throws if the stored device id
            // isn't in a Guid format; Expansion1 is true when either pref is 1.
            var game = new ABVGameCreatedEvent
                           {
                               ChosenBuildings = data.SelectedBuildings,
                               GameType = gameType,
                               Country = CultureInfo.CurrentCulture.EnglishName,
                               DeviceId = new Guid(AnalyticsManager.GetDeviceId()),
                               Expansion1 =
                                   PlayerPrefs.GetInt("CustomSelected", 0) == 1 ||
                                   PlayerPrefs.GetInt("Expansion1Selected", 0) == 1,
                               Expansion2 = false
                           };

            // Sent as a non-blocking call; its reply isn't used here.
            zfMonoBehaviourSingleton<WebServiceHelper>.Instance.ApiCall<EmptyApiReply,
                                                                        ABVGameCreatedEvent>
                (game, blockingCall: false);
        }
    }
}
