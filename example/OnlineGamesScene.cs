using System;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the scene holds for the online games: the running-games panel (the list of the
    /// player's games with its tile prefab, each tile opening its game, claiming or giving it up,
    /// and the badge counting the games waiting for the player) and the matchmaking panel (the
    /// ranked queue's buildings, join and leave buttons). The transitions "MenuToRunning" and
    /// "EnterMatchmakingSelect" show the two panels.
    /// </summary>
    public static class OnlineGamesScene
    {
        public static void Build(Transform prefabs, out GameObject runningGames, out GameObject matchmaking)
        {
            // One building slot per building a game can have beyond the base set.
            var slots = BuildingController.GetExpansion1Buildings().Count;

            var tile = new GameObject("RunningGame");
            tile.transform.SetParent(prefabs);
            var running = tile.AddComponent<ABVRunningGame>();
            running.SpecialBuildings = new RectTransform[slots];
            running.SpecialBuildingNames = new Text[slots];
            for (var i = 0; i < slots; i++)
            {
                running.SpecialBuildings[i] = Scene.Child("Building" + i, tile.transform).AddComponent<RectTransform>();
                running.SpecialBuildingNames[i] = Scene.Child("BuildingName" + i, tile.transform).AddComponent<Text>();
            }
            Parts(running);
            Scene.Wire(tile.AddComponent<Button>(), running, "OpenClicked");
            Scene.Wire(running.VictoryButton, running, "VictoryClicked");
            Scene.Wire(running.SurrenderButton, running, "SurrenderClicked");

            var invite = new GameObject("GameInvite");
            invite.transform.SetParent(prefabs);
            Parts(invite.AddComponent(Type.GetType("Assets.Scripts.ABVSpecific.GameInviteNotification, ABV")));

            // The manager stays active (it fills the list, also while the page is hidden); the
            // page holds the list.
            var online = new GameObject("OnlinePlayManager").AddComponent<ABVOnlinePlayManager>();
            online.RunningGamePrefab = running;
            online.InvitePrefab = invite.GetComponent<GameInviteNotificationBase<Game, Player, Statistics>>();
            runningGames = new GameObject("RunningGames");
            online.GamesList = Scene.Child("Games", runningGames.transform).transform;

            matchmaking = new GameObject("Matchmaking");
            var select = (MatchmakingSelectManager)matchmaking.AddComponent(
                Type.GetType("Assets.Scripts.ABVSpecific.ABVMatchmakingSelectManager, ABV"));
            FillBuildingSlots(select, slots);
            Scene.Wire(Scene.Child("Ranked", matchmaking.transform).AddComponent<Button>(), select, "RankedClicked");
            Scene.Wire(Scene.Child("Cancel", matchmaking.transform).AddComponent<Button>(), select, "CancelRankedClicked");
        }

        /// <summary>The ranked queue's building slots of the matchmaking panel.</summary>
        private static void FillBuildingSlots(MatchmakingSelectManager select, int slots)
        {
            var type = select.GetType();
            var buildings = new RectTransform[slots];
            var names = new Text[slots];
            for (var i = 0; i < slots; i++)
            {
                buildings[i] = Scene.Child("Building" + i, select.transform).AddComponent<RectTransform>();
                names[i] = Scene.Child("BuildingName" + i, select.transform).AddComponent<Text>();
            }
            type.GetField("SpecialBuildings").SetValue(select, buildings);
            type.GetField("SpecialBuildingNames").SetValue(select, names);
        }

        /// <summary>
        /// The prefab's parts: one child per object its script names (texts, buttons, images,
        /// groups), as the prefab holds them, so that every copy has them from the start; under
        /// parent when given (a panel of the script's).
        /// </summary>
        internal static void Parts(Component script, Transform parent = null)
        {
            foreach (var field in script.GetType().GetFields())
            {
                var type = field.FieldType;
                if (field.GetValue(script) != null
                    || (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)))
                {
                    continue;
                }
                var child = Scene.Child(field.Name, parent ?? script.transform);
                field.SetValue(script, type == typeof(GameObject) ? (object)child : child.AddComponent(type));
            }
        }
    }
}
