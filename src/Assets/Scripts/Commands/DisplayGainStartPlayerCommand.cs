/*
 * Command that animates the start-player token going to a player. A vignette flies from the Farm
 * field's resource position to the player's start-player slot on the HUD, and when it arrives the
 * HUD and the village view are refreshed. The returned promise stays pending until that arrival
 * callback resolves it.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayGainStartPlayerCommand : ICommand
    {
        #region fields

        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayGainStartPlayerCommand(Guid playerId)
        {
            this.playerId = playerId;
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
                // The start point is the resource transform of the Farm action field, whichever
                // player gains the token.
                var startTransform = DorfManager._.GetFieldRessourceTransform(ActionFieldType.Farm);

                var playerHud = MainGameScreenManager._.GetPlayerSideInfo(this.playerId);

                var prefab = PrefabHolder._.StartPlayerVignette;

                //destination transform
                var target = playerHud.StartPlayerToken.transform;

                // The sound plays as the move starts, not on arrival.
                SoundManager.Instance.Play("EarnRessource");

                ResourceMover._.MoveToTarget(prefab, -1, startTransform, target, 0, 1, ()=>
                {
                    // The HUD and village refresh wait for the flight to finish, so the numbers
                    // change when the token lands.
                    MainGameScreenManager.Instance.UpdateHUDInfos(false);

                    //once done, update dorf
                    DorfManager.Instance.UpdateInfo(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data);
                    def.Resolve();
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
