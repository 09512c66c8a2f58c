// Stand-in for the game's server: the game hub's games — pairing two queued players into a
// ranked game, the game and game-list answers, the game chat, claiming a game whose opponent's
// turn time ran out, surrendering, the ranking (ELO) of an ended ranked game, the replay of an
// ended game kept by the account and archiving.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;

namespace GameServer
{
    public partial class GameHub
    {
        /// <summary>Turn time of the games the ranked queue makes (minutes).</summary>
        public const int QueueTurnTimeMinutes = 24 * 60;

        /// <summary>The settings of the games the ranked queue makes: the base game.</summary>
        public static ABVAdditionalGameData QueueGameData()
        {
            return new ABVAdditionalGameData
            {
                FarmFieldExpansions = 4,
                StallStallungen = 4,
                FutterTrogCount = 10,
                RoundAmount = 8,
                WorkersAmount = 3,
                SelectedBuildings = new List<string>()
            };
        }

        public StringSignal GetAdditionalGameDataAsJson(Caller caller, EmptySignal signal, Guid requestId)
        {
            return new StringSignal(JsonHelper.Serialize(QueueGameData()));
        }

        public GameReplySignal<Game> Game(Caller caller, GameSignal signal, Guid requestId)
        {
            return new GameReplySignal<Game> { Game = PlayersGame(caller, signal.GameId) };
        }

        public MyGamesReplySignal<Game> MyGames(Caller caller, EmptySignal signal, Guid requestId)
        {
            var account = caller.Account;
            var mine = state.Games.Values.Where(g => g.Players.ContainsKey(account.Id)).ToList();
            return new MyGamesReplySignal<Game>
            {
                Games = mine.Where(g => !g.MetaGameInfos.GameEnded).ToList(),
                UnarchivedEndedGames = mine.Where(g => g.MetaGameInfos.GameEnded && !account.Archived.Contains(g.Id)).ToList(),
                ServerTime = DateTime.UtcNow,
                UserId = account.Id
            };
        }

        /// <summary>The same answer as MyGames, for the feed session the client names.</summary>
        public MyGamesReplySignal<Game> MyGamesStreamingWithoutSerialization(Caller caller, GuidSignal sessionId, Guid requestId)
        {
            return MyGames(caller, new EmptySignal(), requestId);
        }

        /// <summary>The game's chat thread (made when first asked for).</summary>
        public ChatThreadSignal RequestChatThreadForGame(Caller caller, GuidSignal gameId, Guid requestId)
        {
            PlayersGame(caller, gameId.Guid);
            ChatThread thread;
            if (!state.ChatThreads.TryGetValue(gameId.Guid, out thread))
            {
                thread = state.ChatThreads[gameId.Guid] = new ChatThread { Id = gameId.Guid, ChatMessages = new List<ChatThreadMessage>() };
            }
            return new ChatThreadSignal { ChatThread = thread };
        }

        /// <summary>Writes the caller's message to the game's chat thread, as the player it names.</summary>
        public EmptySignal SendChatMessageToGame(Caller caller, GameChatMessageSignal signal, Guid requestId)
        {
            if (signal.PlayerId != caller.Account.Id)
            {
                throw new InvalidOperationException("not the caller's player");
            }
            var thread = RequestChatThreadForGame(caller, new GuidSignal(signal.GameId), requestId).ChatThread;
            thread.ChatMessages.Add(new ChatThreadMessage { Sender = signal.PlayerId, Message = signal.Message, Time = DateTime.UtcNow });
            return new EmptySignal();
        }

        /// <summary>
        /// The caller claims the game: the opponent is on the move and the turn's due time has
        /// passed. The caller wins; the opponent is told through the feed.
        /// </summary>
        public EmptySignal EndGameBecauseOfDueTime(Caller caller, GuidSignal gameId, Guid requestId)
        {
            var game = PlayersGame(caller, gameId.Guid);
            var me = caller.Account.Id;
            if (game.MetaGameInfos.GameEnded)
            {
                throw new InvalidOperationException("the game has ended");
            }
            if (game.CurrentPlayer == me || game.MetaGameInfos.NextTurnDueTime > DateTime.UtcNow)
            {
                throw new InvalidOperationException("the opponent's turn time has not run out");
            }
            var dummy = new ABVDummyMessageManager();
            foreach (var entry in game.Players.ToList())
            {
                GameLogicController.CalculatePlayerScore(game, dummy, entry);
            }
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.WinnerId = me;
            feed.Push(Opponent(game, me), gamePrefix, new EndGameBecauseOfDueTimeMessage
            {
                GameId = game.Id,
                Winner = me == game.PlayerOneID ? 0 : 1
            });
            Ended(game);
            return new EmptySignal();
        }

        /// <summary>
        /// The caller gives the game up: the rules end it with the opponent as the winner (a
        /// surrender is no recorded move), the opponent is told through the feed, and it is ranked
        /// as any ended game.
        /// </summary>
        public EmptySignal Surrender(Caller caller, GuidSignal gameId, Guid requestId)
        {
            var game = PlayersGame(caller, gameId.Guid);
            if (game.MetaGameInfos.GameEnded)
            {
                throw new InvalidOperationException("the game has ended");
            }
            GameLogicController.Surrender(game, caller.Account.Id, new ABVDummyMessageManager());
            feed.Push(Opponent(game, caller.Account.Id), gamePrefix, new SurrenderMessage { GameId = game.Id, PlayerId = caller.Account.Id });
            Ended(game);
            return new EmptySignal();
        }

        /// <summary>
        /// The replay of an ended game whose replay the caller keeps: its players in seat order,
        /// the settings the queue made it with and the moves recorded for it, first to last.
        /// </summary>
        public GameReplayData Replay(Caller caller, GameSignal signal, Guid requestId)
        {
            var game = PlayersGame(caller, signal.GameId);
            if (!caller.Account.Replays.Contains(game.Id))
            {
                throw new InvalidOperationException("the player keeps no replay of this game");
            }
            return new GameReplayData
            {
                GameId = game.Id,
                PlayerOrder = game.PlayerGuidsSorted,
                PlayerDict = game.Players.ToDictionary(p => p.Key, p => new GameReplayPlayer { Name = p.Value.Name, ProfilePic = p.Value.ImageUrl }),
                AdditionalGameData = QueueGameData(),
                Moves = Recorded(game)
            };
        }

        /// <summary>Takes an ended game out of the caller's lists.</summary>
        public EmptySignal ArchiveGame(Caller caller, GuidSignal gameId, Guid requestId)
        {
            var game = PlayersGame(caller, gameId.Guid);
            if (!game.MetaGameInfos.GameEnded)
            {
                throw new InvalidOperationException("a running game cannot be archived");
            }
            caller.Account.Archived.Add(game.Id);
            return new EmptySignal();
        }

        /// <summary>
        /// Pairs the account with the players waiting longest in the queue, one game per pair,
        /// while both still ask for games. The game is made and begun (its first round filled)
        /// and told to both players through the feed.
        /// </summary>
        private void PairQueued(Account account)
        {
            var queue = state.Queue(gamePrefix);
            while (queue.ContainsKey(account.Id))
            {
                var other = queue.Values.FirstOrDefault(r => r.PlayerId != account.Id && r.RequestedGamesCount > 0);
                if (other == null || queue[account.Id].RequestedGamesCount <= 0)
                {
                    return;
                }
                var seats = new[] { state.Accounts[other.PlayerId], account };
                var players = seats.Select(a => new PlayerIdNamePic
                {
                    Id = a.Id,
                    Name = "Player " + a.Id.ToString("N").Substring(0, 6),
                    ImageUrl = gamePrefix + "_STD"
                }).ToList();
                var data = QueueGameData();
                var game = GameLogicController.CreateNewGame(GameType.RANDOM, players, Guid.NewGuid(), QueueTurnTimeMinutes,
                    data.FarmFieldExpansions, data.StallStallungen, data.FutterTrogCount, data.RoundAmount,
                    data.WorkersAmount, data.SelectedBuildings);
                new GameLogicController().StartGame(game, new ABVDummyMessageManager());
                game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
                state.Games[game.Id] = game;
                foreach (var seat in seats)
                {
                    if (--queue[seat.Id].RequestedGamesCount <= 0)
                    {
                        queue.Remove(seat.Id);
                    }
                    feed.Push(seat, gamePrefix, new GameCreatedMessage { GameId = game.Id });
                }
            }
        }

        /// <summary>The game, when the caller plays in it; otherwise the call fails.</summary>
        private Game PlayersGame(Caller caller, Guid gameId)
        {
            Game game;
            if (!state.Games.TryGetValue(gameId, out game) || !game.Players.ContainsKey(caller.Account.Id))
            {
                throw new InvalidOperationException("no such game of the player");
            }
            return game;
        }

        private Account Opponent(Game game, Guid playerId)
        {
            return state.Accounts[game.PlayerOneID == playerId ? game.PlayerTwoID : game.PlayerOneID];
        }

        /// <summary>
        /// The game has just ended: no turn is due any more, and a ranked game is ranked — both
        /// players' points change by ELO (K 32; a draw counts half) and both are told the results;
        /// both keep its replay.
        /// </summary>
        private void Ended(Game game)
        {
            Records.GameEnded(state, game, gamePrefix);
            game.MetaGameInfos.NextTurnDueTime = DateTime.MaxValue;
            if (game.MetaGameInfos.GameType != GameType.RANDOM)
            {
                return;
            }
            var one = state.Accounts[game.PlayerOneID];
            var two = state.Accounts[game.PlayerTwoID];
            var scoreOne = game.MetaGameInfos.WinnerId == one.Id ? 1.0 : game.MetaGameInfos.WinnerId == two.Id ? 0.0 : 0.5;
            var expectedOne = 1.0 / (1.0 + Math.Pow(10.0, (two.RankingPoints - one.RankingPoints) / 400.0));
            var change = (int)Math.Round(32 * (scoreOne - expectedOne));
            var results = new List<ELOMatchResult> { Rank(one, change), Rank(two, -change) };
            game.NetworkGameInfos.EloMatchResults = results;
            foreach (var account in new[] { one, two })
            {
                account.Replays.Add(game.Id);
                feed.Push(account, gamePrefix, new EndOfGameRankingMessage { GameId = game.Id, EloMatchResults = results });
            }
        }

        private static ELOMatchResult Rank(Account account, int change)
        {
            var result = new ELOMatchResult { AccountId = account.Id, RankingPointsOld = account.RankingPoints };
            account.RankingPoints += change;
            result.RankingPoints = account.RankingPoints;
            result.RankName = "Rank" + RankOf(account.RankingPoints);
            return result;
        }

        /// <summary>The rank of a points total: one rank per 100 points above 800, from 0 to 9.</summary>
        public static int RankOf(int rankingPoints)
        {
            return Math.Max(0, Math.Min(9, (rankingPoints - 800) / 100));
        }
    }
}
