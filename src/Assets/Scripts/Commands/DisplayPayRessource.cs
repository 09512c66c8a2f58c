/*
 * Command that shows a player paying resources. After an empty check it updates the HUD numbers,
 * brings in the bank panel and moves each resource type's vignette between the bank and that
 * type's slot on the player's HUD. It then waits a fixed time, hides the panel and redraws the
 * village view, and the promise resolves only once that exit transition completes.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayPayRessource : ICommand
    {
        #region fields

        private Guid fromPlayer;
        private Dictionary<RessourceType, int> payDictionary;
        private ActionFieldType toField;

        #endregion fields

        #region constructors

        public DisplayPayRessource(Dictionary<RessourceType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
        {
            this.fromPlayer = fromPlayer;
            this.payDictionary = payDictionary;
            this.toField = toField;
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
                // Nothing to pay means no sound, panel or HUD update. The promise is resolved and
                // returned from inside the try, already completed.
                if (payDictionary.Count == 0)
                {
                    def.Resolve();
                    return def.Promise();
                }

                //update numbers
                MainGameScreenManager.Instance.UpdateHUDInfos(false);

                // count is the number of resource types, not the sum of amounts: paying any
                // amounts of two types gives count 2.
                var count = payDictionary.Count;
                var currentcount = 0;

                var playerhud = MainGameScreenManager._.GetPlayerSideInfo(this.fromPlayer);

                SoundManager.Instance.Play("WindowPopup");

                ResourceMover._.Bank.StartTransition("Enter", () =>
                {
                    SoundManager.Instance.Play("PayRessource");

                    foreach (var item in payDictionary)//local iteration of dictionary or remote data
                    {
                        var prefab = PrefabHolder._.GetRessourceVignette(item.Key);
                        //destination transform
                        var destinationTransform = playerhud.GetRessourceTransform(item.Key);
                        // Each move gets the entry's amount, its position and the total, for
                        // example (0, 2) then (1, 2). The move callbacks are empty, so the wait
                        // below, not the moves, sets the pace.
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

                        // Starts 3 × GUIMovementDuration after the moves, for example 1.5 seconds
                        // if that duration is 0.5. The refresh and resolve run only once the exit
                        // finishes.
                        ResourceMover._.Bank.StartTransition("Exit", () =>
                        {
                            //once done, update dorf
                            DorfManager.Instance.UpdateInfo(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data);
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
