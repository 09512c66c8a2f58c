/*
 * Command that displays a new row of farm fields for a player. It takes the field object at
 * newTopFieldId from the current game data and passes it, with the chosen border direction, to the
 * main game screen. It then refreshes the village display. The promise is settled before Execute
 * returns.
 */
using System;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnFarmFieldsCommand : ICommand
    {
        private Guid playerId;

        private BorderDirection selectedDirection;
        /// <summary>
        /// This field is public, unlike the others, so it can be read or replaced after
        /// construction, up until Execute uses it as the lookup key.
        /// </summary>
        public int newTopFieldId;
        public DisplayPlayerEarnFarmFieldsCommand(Guid playerId, BorderDirection selectedDirection, int newTopFieldId)
        {
            this.playerId = playerId;
            this.selectedDirection = selectedDirection;
            this.newTopFieldId = newTopFieldId;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                MainGameScreenManager.Instance.AddFieldRow(playerId, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId].Farm.FarmFields[newTopFieldId], this.selectedDirection);
                DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                promise.Resolve();
            }
            catch(Exception ex)
            {
                promise.Reject(ex);
            }
            return promise.Promise();
        }
    }
}
