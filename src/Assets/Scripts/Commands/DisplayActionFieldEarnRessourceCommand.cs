using System;
using ddNet.Logic.ABV.Model;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Animates earned resources on an action field: it takes the vignette for the resource type
    /// and moves it from the field's top transform to its resource transform. It then refreshes the
    /// village info. This matches the animal and border earn commands except for how the vignette
    /// is chosen. The promise resolves once the move is started, not when it ends.
    /// </summary>
    public class DisplayActionFieldEarnRessourceCommand: ICommand
    {

        private RessourceType ressourceType;
        private int amount;
        private ActionFieldType targetActionFieldType;

        public DisplayActionFieldEarnRessourceCommand(RessourceType ressourceType, int amount, ActionFieldType targetActionFieldType)
        {
            this.ressourceType = ressourceType;
            this.amount = amount;
            this.targetActionFieldType = targetActionFieldType;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                // PlayIfDone avoids restarting the earn sound while an earlier one is still
                // playing.
                SoundManager.Instance.PlayIfDone("EarnRessource");
                Transform topTransform = DorfManager._.GetFieldRessourceTopTransform(targetActionFieldType);
                Transform targetTransform = DorfManager._.GetFieldRessourceTransform(targetActionFieldType);
                GameObject ressourceVignette = PrefabHolder._.GetRessourceVignette(ressourceType);
                // amount goes straight to the mover; the empty callback leaves no step waiting on
                // the animation.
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
    }
}
