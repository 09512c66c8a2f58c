using System;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Animates animals being placed on a farm field and, when the computer plays that side, starts
    /// the AI's next move. The screen's PlaceAnimal promise drives the flow. Only when it completes
    /// are the village info refreshed, the AI maybe called, and this command's promise settled. So
    /// the queue waits for the placement animation. An autoplace placement only redraws and never
    /// triggers the AI.
    /// </summary>
    public class DisplayAnimalPlacedCommand: ICommand
    {

        private Guid playerId;
        private int targetField;
        private AnimalType animalType;
        private int amount;
        private bool autoplace;

        public DisplayAnimalPlacedCommand(Guid playerId, AnimalType animalType, int targetField, int amount, bool autoplace)
        {
            this.playerId = playerId;
            this.targetField = targetField;
            this.animalType = animalType;
            this.amount = amount;
            this.autoplace = autoplace;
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
                // The game data is read before the animation starts and reused in the callback
                // below.
                var game = GameHolder._.GetCurrentGameData();
                // Resolution is deferred into Done so the command ends only after the animal has
                // visibly landed.
                MainGameScreenManager.Instance.PlaceAnimal(playerId, animalType, targetField, amount)
                    .Done(() =>
                    {
                        // The callback runs outside the outer try, so it needs its own catch to
                        // reject the promise when something fails.
                        try
                        {
                            DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                            // Autoplaced animals are placed by the game itself, so the AI is not
                            // asked to react to them.
                            if (!autoplace)
                            {
                                // The AI condition is the same as in the action-done command: a
                                // local game with this player as AI, or AlwaysAI with a local
                                // player.
                                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) ||
                                    (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                                {
                                    // Player one selects AI team 0; any other id selects team 1.
                                    var team = playerId == game.Data.PlayerOneID ? 0 : 1;
                                    var taggedAI = AIHolder.Instance.SelectedAI(team);
                                    // In the breeding phase the AI continues breeding
                                    // placement, and in any other phase it ends its action.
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
                            }
                            // Reached on every non-throwing path, including autoplace and players
                            // not run by the AI.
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
