using System;
using ddNet.Logic.ABV.Model;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Plays border vignettes moving from an action field's top transform onto the field, then
    /// refreshes the village info. It follows the same steps as the animal and resource earn
    /// commands, but always uses the single border vignette prefab. The promise resolves without
    /// waiting for the move to finish.
    /// </summary>
    public class DisplayActionFieldEarnBorderCommand: ICommand
    {

        private int amount;
        private ActionFieldType targetActionFieldType;

        public DisplayActionFieldEarnBorderCommand(int amount, ActionFieldType targetActionFieldType)
        {
            this.amount = amount;
            this.targetActionFieldType = targetActionFieldType;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                // PlayIfDone lets a sound that is still running finish instead of stacking a
                // second copy.
                SoundManager.Instance.PlayIfDone("EarnRessource");
                Transform topTransform = DorfManager._.GetFieldRessourceTopTransform(targetActionFieldType);
                Transform targetTransform = DorfManager._.GetFieldRessourceTransform(targetActionFieldType);
                GameObject ressourceVignette = PrefabHolder._.BorderVignette;
                // The empty callback means completion is never observed; the command finishes as
                // soon as the move has been started.
                ResourceMover._.MoveDirectlyToTarget(ressourceVignette, amount, topTransform, targetTransform,
                    () => { });
                DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);

                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
