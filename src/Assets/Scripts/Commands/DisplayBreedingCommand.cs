using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Plays the breeding phase for one player. It shows the phase banner, moves to that player's
    /// farm, and flies each newly bred animal kind from the bank to the player's HUD. After a fixed
    /// wait it closes the bank and either hands control to the AI or shows the end-turn controls to
    /// a local player. Each step starts in the completion callback of the one before: phase
    /// animation, farm view, bank enter, and finally the timed wait. The command's promise resolves
    /// only at the end of that chain.
    /// </summary>
    public class DisplayBreedingCommand: ICommand
    {
        private Guid playerId;
        private Dictionary<AnimalType, int> newAnimals;
        private bool showcontrols;

        public DisplayBreedingCommand(Dictionary<AnimalType, int> newAnimals, Guid playerId, bool showcontrols)
        {
            this.playerId = playerId;
            this.newAnimals = newAnimals;
            this.showcontrols = showcontrols;
        }
        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                var game = GameHolder.Instance.GetCurrentGameData();
                // Row raycasts are turned on for both players' play areas, not only for the
                // breeding player.
                MainGameScreenManager._.GuidToPlayAreas[game.Data.PlayerOneID].ActivateRowRaycasts();
                MainGameScreenManager._.GuidToPlayAreas[game.Data.PlayerTwoID].ActivateRowRaycasts();
                GameOverlaysManager.Instance.DoPhaseAnimation(ScriptLocalization.Get("Breeding Phase"))
                    .Done(() =>
                    {
                        // The count is of animal kinds, not individual animals: {Sheep: 3, Pig: 1}
                        // gives 2.
                        var newAnimalsCount = newAnimals.Count;
                        int currentcount = 0;
                        var playerhud = MainGameScreenManager._.GetPlayerSideInfo(playerId);

                        // Mode 0 shows player one's farm, and any other player gets mode 1.
                        int mode = 0;
                        if (playerId != game.Data.PlayerOneID)
                            mode = 1;
                        MainGameScreenManager._.GoToFarm(mode)
                            .Done(() =>
                            {
                                SoundManager.Instance.Play("WindowPopup");
                                ResourceMover._.Bank.StartTransition("Enter", () =>
                                {

                                    SoundManager.Instance.Play("EarnRessource");
                                    // Each kind gets its index and the total, so with {Sheep: 3,
                                    // Pig: 1} sheep move as index 0 of 2 with amount 3, and pigs
                                    // as index 1 of 2 with amount 1.
                                    foreach (var animalkv in newAnimals)
                                    {
                                        GameObject vignette = PrefabHolder._.GetAnimalVignette(animalkv.Key);
                                        Transform targetTransform = playerhud.GetAnimalTransform(animalkv.Key);
                                        ResourceMover._.MoveFromBank(vignette, animalkv.Value, targetTransform,
                                            currentcount, newAnimalsCount, () => { });
                                        currentcount++;
                                    }

                                    // The wait is a fixed three movement durations after the moves
                                    // start, not a callback from the movers.
                                    Run.After(ParameterHolder._.GUIMovementDuration * 3, () =>
                                    {
                                        SoundManager.Instance.Play("WindowExit");
                                        ResourceMover._.Bank.StartTransition("Exit", null, false);
                                        // The player is read again after the moves, for the colour
                                        // updates in the local branch.
                                        var player = GameHolder._.GetCurrentGameData().Data.Players[playerId];
                                        // The AI condition is the same as in the other commands;
                                        // it is checked before the local-controls branch, so a
                                        // local player under AlwaysAI never gets the end-turn
                                        // button.
                                        if ((game.IsLocal && game.AiPlayers.Contains(playerId)) ||
                                            (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                                        {
                                            // The animal zones are hidden before the AI starts its
                                            // breeding placement.
                                            AnimalZoneManager._.HideAll();
                                            // Player one uses AI team 0, and any other player uses
                                            // team 1.
                                            var team = playerId == game.Data.PlayerOneID ? 0 : 1;
                                            var taggedAI = AIHolder.Instance.SelectedAI(team);
                                            taggedAI.AI.DoBreedingPhase(GameHolder.Instance.GetCurrentGameData().Data,
                                                GameHolder.Instance.GetCurrentGameData().Data.Players[playerId],
                                                MessageManager.Instance);
                                        }
                                        else if (game.LocalPlayers.Contains(playerId) && showcontrols)
                                        {
                                            // The end-turn button is shown and tied to this player
                                            // only when the player is local and showcontrols is
                                            // true.
                                            MainGameScreenManager._.EndTurnButton.gameObject.SetActive(true);
                                            MainGameScreenManager._.EndTurnButton.PlayerId = playerId;
                                            AdditionalActionsManager._.UpdateInfo(game.Data.Players[playerId]);
                                            MainGameScreenManager._.UpdateRessources(true);

                                            // Only the animal kinds bred this phase get their HUD
                                            // colours refreshed.
                                            foreach (var animalkv in newAnimals)
                                            {
                                                playerhud.UpdateSpecificAnimalColor(animalkv.Key, player);
                                            }
                                        }
                                        // Remote players, and local players with showcontrols
                                        // false, reach only this refresh and the resolve.
                                        DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                                        def.Resolve();
                                    });
                                }, false);

                            });
                    });
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
