using System;
using System.Linq;
using ABV.Tests.Farm;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Tutorial
{
    /// <summary>
    /// The tutorial played from the start's scene as a user does: the menu entry, a click on the
    /// overlay for the steps that only tell, and for the others the one action the step asks for.
    /// </summary>
    internal static class TutorialPlay
    {
        public static Game Game => GameHolder.Instance.GetCurrentGameData().Data;

        public static Player Me => Game.Players[Game.PlayerOneID];

        public static int Step => MainGameScreenManager.Instance.TutorialStep;

        public static string Text => TutorialScreenManager.Instance.Content.text;

        public static string Progress => Host.Find("TutorialStateText").GetComponent<Text>().text;

        /// <summary>Intro, menu, then the menu's tutorial button (or one of its start points).</summary>
        public static void Start(string entry = "Tutorial")
        {
            SceneFixture.Start();
            Host.Wait(2);
            Assert.Equal("ok", Host.Execute("click Continue"));
            Host.Wait(3);
            Assert.Equal("ok", Host.Execute("click " + entry));
            FarmGame.Until(() => TutorialScreenManager.Instance.Shown);
        }

        public static string Do(string command)
        {
            var answer = Host.Execute(command);
            Host.Wait(1.5f);
            return answer;
        }

        /// <summary>A step that only tells: a click on the overlay moves on.</summary>
        public static void Next() => Assert.Equal("ok", Do("click Blocker"));

        public static void Worker(ActionFieldType field)
        {
            // The last action (and after the last worker the breeding phase) is ended first; the
            // opponent has no workers, so the turn comes back.
            for (var i = 0; i < 60 && !WorkerReady; i++)
            {
                if (EndTurnShown) FarmGame.Click(MainGameScreenManager.Instance.EndTurnButton);
                Host.Wait(1);
            }
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(WorkerPlacementManager.Instance), DorfManager.Instance.DropHandlers[(int)field]);
            Confirm();
        }

        static bool EndTurnShown => MainGameScreenManager.Instance.EndTurnButton.gameObject.activeInHierarchy;

        static bool WorkerReady => Game.CurrentPlayer == Me.Id && MainGameScreenManager.Instance.InteractionType == InteractionType.Worker
            && WorkerPlacementManager.Instance.GetComponentsInChildren<HUDObjectDragHandler>().Any(p => p.gameObject.activeInHierarchy);

        public static void Confirm()
        {
            FarmGame.Click(FarmGame.Button("Confirm"));
            Host.Wait(3);
        }

        public static BorderGO Border(int id) => MainGameScreenManager.Instance.LeftPlayArea.GuidsToBordersGOs[id];

        public static FarmFieldGO Field(int id) => MainGameScreenManager.Instance.LeftPlayArea.GuidsToFarmFieldGOs[id];

        public static void Fences(params int[] ids)
        {
            FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BorderPlacementManager.Instance), Border(ids[0]));
            foreach (var id in ids.Skip(1))
            {
                FarmGame.Click(Border(id));
            }
            Confirm();
        }

        static bool Asked => YesNoActionPanelManager.Instance.gameObject.activeInHierarchy;

        public static void Answer(bool yes)
        {
            FarmGame.Until(() => Asked);
            Assert.Equal("ok", Host.Execute(yes ? "click YesButton" : "click NoButton"));
            Host.Wait(2);
        }

        public static string Question => Asked ? YesNoActionPanelManager.Instance.QuestionText.text : null;

        /// <summary>
        /// Plays the steps as asked (a click for a telling step, else its action) until the
        /// condition holds; stops at a section's closing question.
        /// </summary>
        public static void PlayUntil(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done() && Question != ScriptLocalization.Get("Continue to next tutorial section"); i++)
            {
                if (TutorialScreenManager.Instance.Blocker.activeSelf) Next(); else Act();
            }
            Assert.True(done() || Question != null);
        }

        /// <summary>Drags the animals of that kind off their field (dropped beside the farm).</summary>
        static void Drag3D(AnimalType kind)
        {
            var animals = Field(Me.Farm.FarmFields.Values.First(f => f.CurrentAnimalsPresent.TryGetValue(kind, out var n) && n > 0).Id)
                .GetComponentsInChildren<Animal3DDragHandler>().First(a => a.AnimalType == kind);
            FarmGame.Drag(animals, MainGameScreenManager.Instance.LeftPlayerInfos);
            Host.Wait(2);
        }

        /// <summary>The action the step asks for, by the step the tutorial waits at.</summary>
        public static void Act()
        {
            switch (Step)
            {
                case 74:
                    // Once the round's last action is ended and the next round's workers are out.
                    for (var i = 0; i < 60 && !WorkerReady; i++)
                    {
                        if (EndTurnShown) FarmGame.Click(MainGameScreenManager.Instance.EndTurnButton);
                        Host.Wait(1);
                    }
                    Do("click leftPlayerFarmButton");
                    break;
                case 2: Do("click leftPlayerFarmButton"); break;
                case 7: Do("click rightPlayerFarmButton"); break;
                case 10: Do("click rightPlayerVillageButton"); break;
                case 12: FarmGame.Click(DorfManager.Instance.DropHandlers[(int)ActionFieldType.Fortress].GetComponentInChildren<ActionfieldInfoButton>()); Host.Wait(1.5f); break;
                case 14: Do("click Close Chooser"); break;
                case 16: Do("click Left Score"); break;
                case 18: Do("click Close Score"); break;
                case 22: case 67: Worker(ActionFieldType.Forestry); break;
                case 25: Worker(ActionFieldType.EarnFarmFields); break;
                case 28: Answer(false); Fences(28, 24, 29); break;
                case 30: Worker(ActionFieldType.Breeding); break;
                case 37: Worker(ActionFieldType.Swamp); break;
                case 39: case 63: Worker(ActionFieldType.FutterTrog); break;
                case 40: FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(FuttertrogPlacementManager.Instance), Field(9)); Confirm(); break;
                case 64: FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(FuttertrogPlacementManager.Instance), Field(0)); Confirm(); break;
                case 42: Worker(ActionFieldType.Quarry); break;
                case 47: Worker(ActionFieldType.CollectionSite); break;
                case 49: case 69: Worker(ActionFieldType.Stallstallung); break;
                case 51: FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(BuildingPlacementManager.Instance), Field(0)); Confirm(); break;
                case 53: case 60: Worker(ActionFieldType.EarnFarmFields); break;
                case 55: Answer(false); Fences(19, 7, 23); break;
                case 58: Worker(ActionFieldType.ClayPit); break;
                case 61:
                    // Asked only when fences could be placed instead.
                    FarmGame.Until(() => Asked || NewRowPlacementManager.Instance.GetComponentsInChildren<HUDObjectDragHandler>().Any());
                    if (Asked) Answer(true);
                    FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(NewRowPlacementManager.Instance), UnityEngine.Object.FindObjectsOfType<NewRowDropHandler>().First(h => h.gameObject.activeInHierarchy)); Confirm(); break;
                case 68: Worker(ActionFieldType.Farm); break;
                case 70: Answer(true); FarmGame.Drag(FarmGame.Piece<HUDObjectDragHandler>(StallUpgradePlacementManager.Instance), Field(0)); Confirm(); break;
                case 75: Drag3D(AnimalType.Sheep); break;
                case 76: Drag3D(AnimalType.Pig); break;
                case 77:
                    var tray = AnimalZoneManager.Instance.GetComponentsInChildren<AnimalHUDDragHandler>().First(h => h.gameObject.activeInHierarchy);
                    FarmGame.Drag(tray, Field(Me.Farm.FarmFields.Values.First(f => ddNet.Logic.ABV.Controllers.FarmController.FreeRoom(Me.Farm, f, tray.AnimalType) > 0).Id));
                    Host.Wait(2);
                    break;
                default: throw new InvalidOperationException("no action for step " + Step);
            }
        }
    }
}
