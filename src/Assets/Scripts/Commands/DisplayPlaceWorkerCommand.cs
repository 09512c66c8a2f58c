/*
 * Command that animates a worker before committing the placement. Execute plays the "ToVillage"
 * transition, whose callback starts the worker animation for the target action field. When that
 * animation is done, the game logic places the worker, the village display is refreshed and
 * WorkerPlacementManager is cleared, in that order. Unlike most display commands, the returned
 * promise is usually still pending when Execute returns.
 */
using System;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceWorkerCommand : ICommand
    {
        private Guid playerId;
        private ActionFieldType targetField;

        public DisplayPlaceWorkerCommand(Guid playerId, ActionFieldType targetField)
        {
            this.playerId = playerId;
            this.targetField = targetField;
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
                // Exceptions thrown later inside the Done callback are outside this try and are
                // handled by the inner try instead.
                zfTransitionQueueManager.Instance.Play("ToVillage", () =>
                    WorkerPlacementManager.Instance.AnimateWorker(targetField)
                    .Done(() =>
                    {
                        try
                        {
                            // Game state changes only after the animation has finished. As a
                            // result, UpdateInfo on the next line reads data that already includes
                            // the placed worker.
                            GameLogicController.PlaceWorker(GameHolder.Instance.GetCurrentGameData().Data,
                                targetField,
                                playerId,
                            MessageManager.Instance);
                            DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                            WorkerPlacementManager.Instance.Clear();
                            def.Resolve();
                        }
                        catch (Exception ex)
                        {
                            def.Reject(ex);
                        }
                    }));
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
