using System;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Animates animals being taken off a farm field and then lets the AI go on if it controls that
    /// player. Unlike the placement command, there is no autoplace flag, so every removal for an
    /// AI-run player triggers its next step. The promise resolves inside the completion of the
    /// screen's RemoveAnimal animation, so the queue waits for it.
    /// </summary>
    public class DisplayAnimalRemovedCommand: ICommand
    {

        private Guid playerId;
        private int targetField;
        private AnimalType animalType;
        private int amount;

        public DisplayAnimalRemovedCommand(Guid playerId, AnimalType animalType, int targetField, int amount)
        {
            this.playerId = playerId;
            this.targetField = targetField;
            this.animalType = animalType;
            this.amount = amount;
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
                // Nothing below runs until the removal animation's promise completes.
                MainGameScreenManager.Instance.RemoveAnimal(playerId, animalType, targetField, amount)
                    .Done(() =>
                    {
                        // This catch is needed because exceptions inside the Done callback do not
                        // reach the outer try.
                        try
                        {
                            // The game data is read after the animation, so it reflects any
                            // changes made while it played.
                            var game = GameHolder._.GetCurrentGameData();
                            DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);

                            if ((game.IsLocal && game.AiPlayers.Contains(playerId)) ||
                                (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                            {
                                // Player one is AI team 0, and anyone else is team 1.
                                var team = playerId == game.Data.PlayerOneID ? 0 : 1;
                                var taggedAI = AIHolder.Instance.SelectedAI(team);
                                // The breeding phase continues breeding, and every other phase
                                // finishes the action.
                                if (game.Data.GamePhase == GamePhase.BreedingPhase)
                                {
                                    taggedAI.AI.DoBreedingPhase(game.Data, game.Data.Players[playerId],
                                        MessageManager.Instance);
                                }
                                else
                                {
                                    taggedAI.AI.DoActionDone(game.Data, game.Data.Players[playerId],
                                        MessageManager.Instance);
                                }
                            }
                            // Also reached for players not run by the AI; for them the only effect
                            // is the village refresh.
                            def.Resolve();
                        }
                        catch (Exception e)
                        {
                            def.Reject(e);
                        }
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
