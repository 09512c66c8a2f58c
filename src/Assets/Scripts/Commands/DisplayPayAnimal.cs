/*
 * Command that shows a player paying animals. The HUD numbers update first, then the bank panel
 * enters and each animal type's vignette is moved between the bank and that type's slot on the
 * player's HUD. After a fixed pause the panel exits and the village view is redrawn, and the
 * promise resolves only after that exit transition.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayPayAnimal : ICommand
    {
        #region fields

        private Guid fromPlayer;
        private Dictionary<AnimalType, int> payDictionary;
        private ActionFieldType toField;

        #endregion fields

        #region constructors

        public DisplayPayAnimal(Dictionary<AnimalType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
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
                // HUD numbers are refreshed before any animation, so the counts change as the
                // payment starts rather than when the vignettes finish.
                MainGameScreenManager.Instance.UpdateHUDInfos(false);

                // An empty dictionary still runs the full enter, wait and exit sequence; only the
                // resource version returns early.
                var count = payDictionary.Count;
                var currentcount = 0;

                var playerhud = MainGameScreenManager._.GetPlayerSideInfo(this.fromPlayer);

                SoundManager.Instance.Play("WindowPopup");

                ResourceMover._.Bank.StartTransition("Enter", () =>
                {
                    SoundManager.Instance.Play("PayRessource");

                    foreach (var item in payDictionary)//local iteration of dictionary or remote data
                    {
                        var prefab = PrefabHolder._.GetAnimalVignette(item.Key);
                        //destination transform
                        var destinationTransform = playerhud.GetAnimalTransform(item.Key);
                        // Each call gets the entry's amount, its position and the total: three
                        // entries give positions 0, 1 and 2 with total 3. The empty callbacks mean
                        // nothing here waits for the moves.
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

                        // Exit begins 3 × GUIMovementDuration after the moves start; the village
                        // refresh and resolve happen only in its completion callback.
                        ResourceMover._.Bank.StartTransition("Exit", () =>
                        {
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
