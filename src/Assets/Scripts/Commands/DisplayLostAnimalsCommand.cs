/*
 * Command that shows the animals a player loses. The bank panel slides in, each animal type's
 * vignette is moved between the bank and that type's slot on the player's HUD, and after a fixed
 * pause the panel slides out and the player's animal counts are redrawn. The promise resolves only
 * at the end of that chain.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayLostAnimalsCommand : ICommand
    {
        #region fields

        private Guid playerId;
        /// <summary>
        /// Maps each animal type to the amount lost; the number of entries sets how many moves are
        /// started.
        /// </summary>
        private Dictionary<AnimalType, int> lostAnimals;

        #endregion fields

        #region constructors

        public DisplayLostAnimalsCommand(Dictionary<AnimalType, int> lostAnimals, Guid playerId)
        {
            this.playerId = playerId;
            this.lostAnimals = lostAnimals;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // With an empty dictionary no vignettes move, but the panel still enters, waits
                // and exits.
                var count = lostAnimals.Count;
                var currentcount = 0;

                var playerhud = MainGameScreenManager._.GetPlayerSideInfo(this.playerId);

                SoundManager.Instance.Play("WindowPopup");

                ResourceMover._.Bank.StartTransition("Enter", () =>
                {
                    SoundManager.Instance.Play("PayRessource");

                    foreach (var item in lostAnimals)//local iteration of dictionary or remote data
                    {
                        var prefab = PrefabHolder._.GetAnimalVignette(item.Key);
                        //destination transform
                        var destinationTransform = playerhud.GetAnimalTransform(item.Key);
                        // Each move gets the amount, its position and the total: two entries give
                        // (0, 2) and (1, 2). The move callbacks are empty, so only the timed wait
                        // below paces the sequence.
                        ResourceMover._.MoveToBank(prefab, item.Value, destinationTransform, currentcount, count, () =>
                         {
                         });

                        currentcount++;
                    }

                    //wait a bit
                    Run.After(ParameterHolder.Instance.GUIMovementDuration * 3, () =>
                    {
                        //hide ui
                        SoundManager.Instance.Play("WindowExit");

                        // Exit starts three GUI movement durations after the moves begin, for
                        // example 1.5 seconds for a 0.5 duration.
                        ResourceMover._.Bank.StartTransition("Exit", () =>
                        {
                            var player = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.Players[this.playerId];

                            // Only the side panel matching the player's seat is updated: Left uses
                            // the left panel and any other direction the right one. Only the
                            // animal counts are redrawn, not the village view.
                            if (MainGameScreenManager._.GuidToDirection[this.playerId] == BorderDirection.Left)
                            {
                                MainGameScreenManager._.LeftPlayerInfos.UpdateAnimals(player);
                            }
                            else
                            {
                                MainGameScreenManager._.RightPlayerInfos.UpdateAnimals(player);
                            }

                            def.Resolve();
                        }, false);
                    });
                }, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
