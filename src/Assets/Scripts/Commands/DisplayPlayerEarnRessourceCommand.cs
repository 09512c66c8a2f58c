/*
 * Command that animates resources earned by a player, moving them from the bank panel to that
 * player's HUD, and then updates the HUD and village display. The bank "Enter" transition's
 * callback starts one MoveFromBank per resource type. A timer then triggers the "Exit" transition,
 * and its callback refreshes the screen and resolves the promise. Nothing is settled synchronously
 * unless setup throws, so callers must wait on the promise before running the next display step.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using ddNet.Logic.ABV.Model;

using Assets.Scripts.GameScreen;
namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnRessourceCommand : ICommand
    {
        private Guid playerId;
        private Dictionary<RessourceType, int> resources;

        public DisplayPlayerEarnRessourceCommand(Dictionary<RessourceType, int> resources, Guid playerId)
        {
            this.playerId = playerId;
            this.resources = resources;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // The number of dictionary entries, not the sum of amounts. MoveFromBank gets this
                // total together with each entry's position. For example, wood and stone give
                // positions 0 and 1 out of 2.
                var count = resources.Count;
                var currentcount = 0;
                var playerhud = MainGameScreenManager.Instance.GetPlayerSideInfo(playerId);
                SoundManager.Instance.Play("WindowPopup");
                ResourceMover.Instance.Bank.StartTransition("Enter",
                     () =>
                     {
                         SoundManager.Instance.Play("EarnRessource");
                         foreach (var kvPair in resources)
                         {
                             var ressourcevignette = PrefabHolder.Instance.GetRessourceVignette(kvPair.Key);
                             var target = playerhud.GetRessourceTransform(kvPair.Key);
                             // The empty completion callback means individual moves are not
                             // tracked, and timing relies on the delay below.
                             ResourceMover.Instance.MoveFromBank(ressourcevignette, kvPair.Value, target, currentcount, count, () => { });
                             currentcount++;
                         }
                         // The delay is three GUI movement durations; a duration of 0.4 waits 1.2.
                         // It runs even when the dictionary is empty.
                         Run.After(ParameterHolder.Instance.GUIMovementDuration * 3,
                             () =>
                             {
                                 SoundManager.Instance.Play("WindowExit");
                                 ResourceMover.Instance.Bank.StartTransition("Exit",
                                     () =>
                                     {
                                         MainGameScreenManager.Instance.UpdateHUDInfos(false);
                                         DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                                         // Resolving only here means the promise completes after
                                         // the exit transition and the HUD and village refreshes.
                                         def.Resolve();
                                     },
                                     false);
                             });
                     },
                     false);
            }
            catch(Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
