/*
 * Switches to another game through the base change-game command and adds one setup step, which
 * makes sure the game holder has an entry for the game's id.
 */
namespace Assets.Scripts.Commands.Requests
{
    using System;
    using ddNet.BaseLogic.BaseModel;
    using ddNet.Logic.ABV.Model;

    public class RequestChangeGameCommand : RequestChangeGameCommandBase
    {
        public RequestChangeGameCommand(Guid gameid) : base(gameid)
        {
        }

        protected override void AdditionalGameSetupStep(IBaseGameBase game)
        {
            // Existing entries are left untouched; only a missing id gets a new, empty GameData,
            // so repeated switches keep stored data.
            if (!GameHolderBase<Game, Player, Statistics>.Instance.Games.ContainsKey(game.Id))
            {
                GameHolderBase<Game, Player, Statistics>.Instance.Games[game.Id] = new GameData<Game, Player, Statistics>();
            }
        }
    }
}
