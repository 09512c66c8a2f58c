using System;
using ddNet.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// Replays a finished game: the subclass makes a new game with the replay's players and
    /// settings, which is opened and started as a new game; then the moves are handed to the
    /// message feed one after another, 0.6 s apart, as the server would have sent them (each shows
    /// in the open game). Leaving the game ends the replay.
    /// </summary>
    public abstract class DisplayReplayGameCommandBase<G, P, S> : ICommand
        where G : IBaseGame<G, P, S>
        where P : IBasePlayer<P, S>
        where S : IGameStatistics
    {
        /// <summary>Time between two moves of the replay.</summary>
        public const float MoveInterval = 0.6f;

        protected GameReplayData data;

        protected DisplayReplayGameCommandBase(GameReplayData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Builds the game the replay is shown in.
        /// </summary>
        protected abstract GameData<G, P, S> CreateGameData();

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                var gameData = CreateGameData();
                GameHolderBase<G, P, S>.Instance.Games[data.GameId] = gameData;
                GameHolderBase<G, P, S>.Instance.CurrentGameGuid = data.GameId;
                MessageManager.Instance.TryDisplay(new DisplayReadyToPlayCommand(data.GameId));
                // Queued behind the start, so the first move follows the game's first fill phase.
                MessageManager.Instance.TryDisplay(new StartMovesCommand(this));
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void Replay(int index)
        {
            if (index >= data.Moves.Count || GameHolderBase<G, P, S>.Instance.CurrentGameGuid != data.GameId)
            {
                return;
            }
            LPManager.Instance.HandleMessage(data.Moves[index], true);
            Run.After(MoveInterval, () => Replay(index + 1));
        }

        /// <summary>Begins handing over the moves once the game has been started.</summary>
        private class StartMovesCommand : ICommand
        {
            private readonly DisplayReplayGameCommandBase<G, P, S> replay;

            public StartMovesCommand(DisplayReplayGameCommandBase<G, P, S> replay)
            {
                this.replay = replay;
            }

            public Promise<Exception> Execute()
            {
                var def = new Deferred<Exception>();
                ReplayManager.Instance.ToggleControls(true);
                replay.Replay(0);
                def.Resolve();
                return def.Promise();
            }
        }
    }
}
