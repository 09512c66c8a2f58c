using System;
using System.Linq;
using Assets._DDNetSharedScripts.IAP;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Stores;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the scene holds for the store and the second step of a new game: the store with the
    /// products it offers, the picture lookup, the store screen with its product entry (a prefab),
    /// the new-game panel with its custom panel of expansion-building buttons (each wired to its
    /// Clicked, as the scene's button is) and its close button, and the reachability check of the
    /// server address.
    /// </summary>
    public static class StoreScene
    {
        /// <summary>The product the game offers: the expansion.</summary>
        public const string Expansion1 = "com.ixmetia.abv.expansion1";

        public static void Build(Transform prefabs, string serverUrl)
        {
            new GameObject("IAPStore").AddComponent<IAPStore>().ProductIds = new[] { Expansion1 };
            new GameObject("IAPDownloadManager").AddComponent<IAPDownloadManager>();

            var store = (DLCManagerBase<Game, Player, Statistics>)new GameObject("DLCManager")
                .AddComponent(Script("Assets.Scripts.ABVSpecific.ABVDLCManager"));
            store.DLCPrefab = ProductEntry(prefabs);

            var newGame = new GameObject("NewGameManager").AddComponent(Script("Assets.Scripts.ABVSpecific.ABVNewGameManager"));
            var custom = new GameObject("CustomPanel");
            custom.transform.SetParent(newGame.transform);
            custom.SetActive(false);
            Host.Set(newGame, "CustomTweener", custom.AddComponent<zfUGUITweener>());
            Host.Set(newGame, "SpecialBuildings", BuildingController.GetExpansion1Buildings()
                .Select(building => BuildingButton(custom.transform, building)).ToArray());
            var close = new GameObject("CloseCustom");
            close.transform.SetParent(custom.transform);
            Scene.Wire(close.AddComponent<Button>(), newGame, "CloseCustom");

            var check = new GameObject("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();
            if (!string.IsNullOrEmpty(serverUrl))
            {
                check.customMethodURL = serverUrl.Contains("://") ? serverUrl : "http://" + serverUrl;
            }
        }

        /// <summary>The store screen's product entry (a prefab): it holds its own parts.</summary>
        private static ABVDLC ProductEntry(Transform prefabs)
        {
            var entry = new GameObject("DLC");
            entry.transform.SetParent(prefabs);
            var dlc = entry.AddComponent<ABVDLC>();
            dlc.Title = Part<Text>(entry, "Title");
            dlc.Description = Part<Text>(entry, "Description");
            dlc.Price = Part<Text>(entry, "Price");
            dlc.Image = Part<RawImage>(entry, "Image");
            dlc.BuyButton = Part<Button>(entry, "BuyButton");
            dlc.OwnedMark = Part<Image>(entry, "OwnedMark").gameObject;
            dlc.Message = Part<Text>(entry, "Message");
            return dlc;
        }

        private static T Part<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        private static SpecialBuildingChoiceButton BuildingButton(Transform panel, string building)
        {
            var go = new GameObject(building);
            go.transform.SetParent(panel);
            var choice = go.AddComponent<SpecialBuildingChoiceButton>();
            Host.Set(choice, "BuildingType", Enum.Parse(typeof(BuildingType), building));
            Scene.Wire(go.AddComponent<Button>(), choice, "Clicked");
            var checkmark = new GameObject("Checkmark");
            checkmark.transform.SetParent(go.transform);
            checkmark.AddComponent<Image>();
            return choice;
        }

        /// <summary>A script of the game that is not public (the scene names it all the same).</summary>
        private static Type Script(string name)
        {
            return typeof(IAPStore).Assembly.GetType(name, true);
        }
    }
}
