/*
 * Reports the building type a player chose to finish an action, sending it to the server in online
 * games and displaying it in every case. The constructor fixes the game id from the current game
 * and stores the building type on the signal, while the player id is kept only for the display
 * call. Execute's promise resolves immediately in local games; in online games it resolves or
 * rejects according to the hub call. The display happens in the same pass as the send, not after
 * the reply.
 */
namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.AI;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using Promises;

    public class RequestCompleteActionChooseBuilding : ICommand
    {
        private Guid playerID;

        private RequestCompleteActionChooseBuildingSignal signal;

        public RequestCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType)
        {
            // The signal is filled in two steps: GameId from the holder's current game here, and
            // TargetBuildingType below.
            this.signal = new RequestCompleteActionChooseBuildingSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };
            this.playerID = playerId;
            this.signal.TargetBuildingType = targetBuildingType;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();

            try
            {
                // A game counts as online whenever its current data is not flagged local; only
                // then is the hub contacted.
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.GameHub.RequestCompleteActionChooseBuilding(this.signal)
                        .Done(
                            reply =>
                                {
                                    deferred.Resolve();
                                })
                        .Fail(reply =>
                            {
                                // The rejection has no exception attached; the server's reply
                                // is dropped.
                                deferred.Reject();
                            });
                }
                else
                {
                    deferred.Resolve();
                }

                // The trailing false is forwarded to the display method unchanged; the player id
                // is used only here.
                MessageManager.Instance.DisplayCompleteActionChooseBuilding(this.playerID, this.signal.TargetBuildingType, false);
            }
            catch (Exception ex)
            {
                // Failures in any step above end up here, and the promise is rejected with the
                // caught exception.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
