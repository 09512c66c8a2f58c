using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Starts a new game: the subclass builds its game data, which is then stored as the open game
    /// with the players the computer moves for and those who sit at this device; then the game is
    /// reported ready to play, which opens the game screen.
    /// </summary>
    public abstract class DisplayStartGameCommandBase<G, P, S> : ICommand
    {
        protected bool local;
        protected GameType gameType;
        protected Guid[] aiplayers;
        protected List<PlayerIdNamePic> PlayerIdNamePics;
        protected Guid[] localplayers;
        protected Guid gameId;
        protected int turntimeminutes;
        protected IAdditionalGameData additionalGameData;

        protected DisplayStartGameCommandBase(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics,
            Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
        {
            this.local = local;
            this.gameType = gameType;
            this.aiplayers = aiplayers ?? new Guid[0];
            this.PlayerIdNamePics = playerIdNamePics;
            this.localplayers = localplayers ?? new Guid[0];
            this.gameId = gameid;
            this.turntimeminutes = turntimeminutes;
            this.additionalGameData = additionalGameData;
        }

        /// <summary>
        /// Builds the new game's data.
        /// </summary>
        protected abstract GameData<G, P, S> CreateGameData();

        /// <summary>
        /// Sets up the computer players of the stored game.
        /// </summary>
        protected abstract void InitAIs(Guid guid);

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                var gameData = CreateGameData();
                // The players handed to this command are the game's, whatever lists the subclass
                // started with.
                gameData.AiPlayers = Join(gameData.AiPlayers, aiplayers);
                gameData.LocalPlayers = Join(gameData.LocalPlayers, localplayers);

                GameHolderBase<G, P, S>.Instance.Games[gameId] = gameData;
                GameHolderBase<G, P, S>.Instance.CurrentGameGuid = gameId;
                InitAIs(gameId);

                MessageManager.Instance.TryRequest(new RequestReadyToPlayCommand(gameId));
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private static List<Guid> Join(List<Guid> list, Guid[] players)
        {
            var joined = list ?? new List<Guid>();
            foreach (var player in players)
            {
                if (!joined.Contains(player))
                {
                    joined.Add(player);
                }
            }
            return joined;
        }
    }
}
