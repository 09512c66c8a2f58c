/*
 * Command that animates animals earned by a player, moving them from a bank panel to that player's
 * HUD, and then refreshes the HUD and the village display. Execute chains the steps through
 * callbacks. First the bank's "Enter" transition plays. Then one MoveFromBank call starts for each
 * animal type. After a fixed delay the "Exit" transition plays, and its callback resolves the
 * promise. The returned promise is therefore pending when Execute returns.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using ddNet.Logic.ABV.Model;

using Assets.Scripts.GameScreen;
namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnAnimalsCommand : ICommand
    {
        private Guid playerId;
        private Dictionary<AnimalType, int> animals;

        public DisplayPlayerEarnAnimalsCommand(Dictionary<AnimalType, int> animals, Guid playerId)
        {
            this.playerId = playerId;
            this.animals = animals;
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
                // count is the number of distinct animal types, not the number of animals. For
                // example, three types give MoveFromBank indices 0, 1 and 2 with a total of 3.
                int count = animals.Count;
                int currentcount = 0;
                PlayerSideInfos playerhud = MainGameScreenManager.Instance.GetPlayerSideInfo(playerId);
                SoundManager.Instance.Play("WindowPopup");
                ResourceMover.Instance.Bank.StartTransition("Enter",
                     () =>
                     {
                         SoundManager.Instance.Play("EarnRessource");
                         foreach (var kvPair in animals)
                         {
                             var animalvignette = PrefabHolder.Instance.GetAnimalVignette(kvPair.Key);
                             var target = playerhud.GetAnimalTransform(kvPair.Key);
                             // The per-move callback is empty, so no individual move is awaited.
                             // The timer below stands in for the end of all moves.
                             ResourceMover.Instance.MoveFromBank(animalvignette, kvPair.Value, target, currentcount, count, () => { });
                             currentcount++;
                         }
                         // Waits three times the GUI movement duration before closing the bank;
                         // for example, 0.5 gives 1.5. With an empty dictionary no move starts,
                         // but the wait and the exit still run.
                         Run.After(ParameterHolder.Instance.GUIMovementDuration * 3,
                             () =>
                             {
                                 SoundManager.Instance.Play("WindowExit");
                                 ResourceMover.Instance.Bank.StartTransition("Exit",
                                     () =>
                                     {
                                         MainGameScreenManager.Instance.UpdateHUDInfos(false);
                                         DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                                         def.Resolve();
                                     },
                                     false);
                             });
                     },
                     false);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
