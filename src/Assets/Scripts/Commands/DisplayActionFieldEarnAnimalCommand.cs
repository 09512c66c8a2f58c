using System;
using ddNet.Logic.ABV.Model;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Plays a flight of animal vignettes from the top of an action field down onto that field,
    /// then refreshes the village info. The field type picks both transforms, and the animal type
    /// picks the vignette prefab. The promise resolves right after the move starts. It does not
    /// wait for the vignettes to arrive.
    /// </summary>
    public class DisplayActionFieldEarnAnimalCommand: ICommand
    {

        private AnimalType animalType;
        private int amount;
        private ActionFieldType targetActionFieldType;

        public DisplayActionFieldEarnAnimalCommand(AnimalType animalType, int amount, ActionFieldType targetActionFieldType)
        {
            this.animalType = animalType;
            this.amount = amount;
            this.targetActionFieldType = targetActionFieldType;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                // PlayIfDone is called instead of Play, so a sound that is already playing is not
                // restarted when several earn commands run back to back.
                SoundManager.Instance.PlayIfDone("EarnRessource");
                Transform topTransform = DorfManager._.GetFieldRessourceTopTransform(targetActionFieldType);
                Transform targetTransform = DorfManager._.GetFieldRessourceTransform(targetActionFieldType);
                GameObject ressourceVignette = PrefabHolder._.GetAnimalVignette(animalType);
                // The completion callback is empty, so nothing downstream waits on the animation;
                // amount is passed through to the mover.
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
