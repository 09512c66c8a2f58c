using System.Linq;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// Restores the right screen and prompt for a reloaded match. The steps match
    /// DisplayReloadGameCommand.
    /// </summary>
    internal class DisplayReloadGameV2Command : DisplayReloadGameCommandBase<Game, Player, Statistics>
    {
        /// <summary>
        /// game arrives as object and is cast to Game, so any other type throws here.
        /// </summary>
        public DisplayReloadGameV2Command(object game, bool isLocal)
            : base((Game)game, isLocal)
        {
        }

        protected override void AdditonalSetup()
        {
            ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(true);
        }

        protected override void DisplayReloadedGame()
        {
            // The screen state is read from GameHolder, while the phase checks below use the base
            // class's game field.
            var internalGame = GameHolder.Instance.GetCurrentGameData().Data;
            if (internalGame.MetaGameInfos.GameEnded)
            {
                // An ended match goes straight to the end screen with both players' score details,
                // scores and the winner.
                MessageManager.Instance.DisplayEndGame(internalGame.Players[internalGame.PlayerOneID].ABVScoreDetail, internalGame.Players[internalGame.PlayerTwoID].ABVScoreDetail, internalGame.Players[internalGame.PlayerOneID].Score, internalGame.Players[internalGame.PlayerTwoID].Score, internalGame.MetaGameInfos.WinnerId, true, false);
            }
            else if (internalGame.PlayerRoundDescriptions[internalGame.CurrentPlayer].ActionToComplete == null)
            {
                Player currentPlayer = internalGame.Players[internalGame.CurrentPlayer];
                Player otherPlayer = internalGame.Players.FirstOrDefault(pair => pair.Key != internalGame.CurrentPlayer).Value;

                // Check if player "should" be allowed to make an action.
                int count = currentPlayer.ActionsLeft;
                // A Knechthuette building lowers a player's count by one before comparing. For example, 2
                // left with Knechthuette counts as 1, which is behind an opponent's 2.
                if (currentPlayer.Farm.Buildings.ContainsKey(BuildingType.Knechthuette))
                {
                    count--;
                }
                int countOtherPlayer = otherPlayer.ActionsLeft;
                if (otherPlayer.Farm.Buildings.ContainsKey(BuildingType.Knechthuette))
                {
                    countOtherPlayer--;
                }

                // The action counts as done if the current player is behind, if the opponent just
                // placed at equal non-zero counts, if animals are unplaced, or in the
                // breeding phase. Otherwise the work-phase prompt is shown.
                if ((count < countOtherPlayer) // hatte bereits eine Chance
                    || (internalGame.LastWorkerPlacedPlayer == otherPlayer.Id && count == countOtherPlayer && count != 0) // ist dran, nachdem der gegner Action gemacht hat
                    || currentPlayer.GetUnplacedAnimals().Count > 0
                    // hier bekommm man sowieso die entsprechenden Aktions Phasen Meldungen, die das Spielend am laufen halten, wenn man selbst nicht "drau" ist.
                    || game.GamePhase == GamePhase.BreedingPhase
                    )
                {
                    //Die Aktion wurde für den Spieler durchgeführt. Wir schliessen nur die Messagebox und führen den restlichen Snapshot aus
                    MessageManager.Instance.DisplayActionDone(internalGame.CurrentPlayer);
                }
                else
                {
                    // hatte Runde zuvor die Action - passiert in der BG und wird ständig aktualisiert. warte bis Phase abgeschlossen
                    MessageManager.Instance.DisplayWorkPhase(internalGame.CurrentPlayer, true);
                }
                // The HUD is refreshed whichever prompt was shown.
                MainGameScreenManager.Instance.UpdateHUDInfos(true);
            }
            else if (internalGame.PlayerRoundDescriptions[internalGame.CurrentPlayer].ReplyType == ReplyType.Building)
            {
                // A pending reply of type Building reopens the building chooser for the current
                // player.
                SpecialBuildingChooserManager.Instance.Show(true, internalGame.AvailableBuildings, internalGame.AllBuildings.Keys.ToList(), internalGame.CurrentPlayer);
            }
            else
            {
                // Any other pending action is run again through the action controller.
                ActionController.CheckAndExecuteAction(internalGame.PlayerRoundDescriptions[internalGame.CurrentPlayer].ActionToComplete, internalGame, internalGame.Players[internalGame.CurrentPlayer], MessageManager.Instance);
            }
        }

        protected override bool SetToPreviousState()
        {
            var message = new AnimalSnapshotMessage(game);

            // The rollback happens after the snapshot message is built, so the message keeps the
            // pre-rollback state.
            var wasSetBack = GameLogicController.SetGameToPreviousState(game);

            // The message goes to the last turn step if it has actions, otherwise to the one
            // before. A single empty step drops it, and an empty TurnSteps list throws.
            if (game.TurnSteps[game.TurnSteps.Count - 1].Actions.Count != 0)
            {
                game.TurnSteps[game.TurnSteps.Count - 1].Actions.Add(message);
            }
            else
            {
                if (game.TurnSteps.Count > 1)
                {
                    game.TurnSteps[game.TurnSteps.Count - 2].Actions.Add(message);
                }
            }

            return wasSetBack;
        }

        protected override bool CheckIfReloading()
        {
            // Round 0 with 3 actions left and an empty first turn step counts as a fresh start,
            // not a reload. An empty TurnSteps list throws here.
            return !(game.CurrentRound == 0 && game.Players[game.CurrentPlayer].ActionsLeft == 3 && game.TurnSteps[0].Actions.Count == 0);
        }
    }
}
