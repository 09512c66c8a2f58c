using Assets.Scripts.GameScreen;
using System.Linq;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// Restores the right screen and prompt when a saved match is reloaded, depending on whether it
    /// ended, has a pending action, or waits for a building choice.
    /// </summary>
    class DisplayReloadGameCommand : DisplayReloadGameCommandBase<Game, Player, Statistics>
    {
        /// <summary>
        /// game arrives as object and is cast to Game, so any other type throws here.
        /// </summary>
        public DisplayReloadGameCommand(object game, bool isLocal)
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
            // The screen state is read from GameHolder, while the phase checks below read the base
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
                // A Knechthuette building lowers a player's count by one, so both sides are compared on the
                // same footing. For example, 3 left with Knechthuette counts as 2, equal to an opponent's 2
                // without it.
                if (currentPlayer.Farm.Buildings.ContainsKey(BuildingType.Knechthuette))
                {
                    count--;
                }
                int countOtherPlayer = otherPlayer.ActionsLeft;
                if (otherPlayer.Farm.Buildings.ContainsKey(BuildingType.Knechthuette))
                {
                    countOtherPlayer--;
                }

                // The action counts as done if the current player is behind, if the current player
                // placed this turn at equal non-zero counts, if animals are unplaced, or during
                // breeding. Otherwise the work-phase prompt is shown.
                if ((count < countOtherPlayer) // hatte bereits eine Chance
                    || (internalGame.LastWorkerPlacedPlayer == currentPlayer.Id && count == countOtherPlayer && count != 0 ) // hat in diesem Zug schon gesetzt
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

            // The snapshot message is built before rolling back, so it holds the state from before
            // SetGameToPreviousState.
            var wasSetBack = GameLogicController.SetGameToPreviousState(game);

            // The message goes to the last turn step if it has actions, otherwise to the one
            // before. With only one empty step it is dropped, and an empty TurnSteps list throws.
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
            // A fresh match (round 0, current player with 3 actions left, first turn step empty)
            // is not treated as a reload. An empty TurnSteps list throws here.
            return !(game.CurrentRound == 0 && game.Players[game.CurrentPlayer].ActionsLeft == 3 && game.TurnSteps[0].Actions.Count == 0);
        }
    }
}
