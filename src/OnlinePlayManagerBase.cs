using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _DDNetSharedScripts.Helpers;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Displays;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The running-games list and the player's online games: the game's own part fetches the games
/// from the game hub (MyGamesAPICall) and Fill shows them, one tile each, together with the games
/// saved on this device (/games/&lt;id&gt;.gam). Every game listed is held by the game holder, so
/// that a move for a game that is not open advances it in the background and a tile opens it. It
/// also takes the server's news about games: a game made for the player, the ranking of an
/// ended game, a game claimed because the player's time ran out, the computer taking over a
/// player.
/// </summary>
public abstract class OnlinePlayManagerBase<G, P, S> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<G, P, S>>, IOnlinePlayManager
    where G : IBaseGame<G, P, S>
    where P : IBasePlayer<P, S>
    where S : IGameStatistics
{
    /// <summary>Where the local games are saved (MainGameScreenManager.SaveLocalGame).</summary>
    public const string LocalGamesFolder = "/games";

    /// <summary>The list's content: the tiles go here.</summary>
    public Transform GamesList;

    /// <summary>The tile each listed game is shown with (copied per game).</summary>
    public RunningGameBase<G, P, S> RunningGamePrefab;

    /// <summary>The entry each invitation is shown with (copied per invitation).</summary>
    public GameInviteNotificationBase<G, P, S> InvitePrefab;

    /// <summary>The count of games waiting for the player (SetOpenOnlineGames).</summary>
    public Text OpenGamesCount;

    /// <summary>Shown while games wait for the player.</summary>
    public GameObject OpenGamesBadge;

    /// <summary>Every game the list has had, by id (the server's as they came, then the local ones).</summary>
    protected Dictionary<Guid, G> allgames = new Dictionary<Guid, G>();

    private readonly Dictionary<Guid, RunningGameBase<G, P, S>> tiles = new Dictionary<Guid, RunningGameBase<G, P, S>>();
    private readonly List<GameObject> entries = new List<GameObject>();

    /// <summary>
    /// Fetches the player's games from the server and fills the list with them, focusing focusid.
    /// </summary>
    public abstract void MyGamesAPICall(Guid focusid);

    /// <summary>The game's own adjustment of a game the server sent, before it is kept.</summary>
    protected abstract void RefitGame(G g);

    /// <summary>The tiles shown, by game id.</summary>
    public IDictionary<Guid, RunningGameBase<G, P, S>> Tiles
    {
        get { return tiles; }
    }

    protected virtual void Start()
    {
        RegisterListeners();
    }

    /// <summary>
    /// Fills the list: when online with the server's games (and the saved local ones), else with
    /// the saved local games only.
    /// </summary>
    public void ShowGames(Guid focusid)
    {
        if (SRManager.Instance != null && SRManager.Instance.IsOnline)
        {
            MyGamesAPICall(focusid);
        }
        else
        {
            StartCoroutine(Fill(new List<G>(), new List<G>(), new List<G>(), new List<NotifyCustomTwoPlayerGameCreated>(), focusid));
        }
    }

    /// <summary>
    /// The game (already updated in the holder) has changed: its tile shows it anew.
    /// </summary>
    public virtual void UpdateGame(Guid gameid)
    {
        GameData<G, P, S> data;
        if (!GameHolderBase<G, P, S>.Instance.Games.TryGetValue(gameid, out data) || data.Data == null)
        {
            return;
        }
        allgames[gameid] = data.Data;
        RunningGameBase<G, P, S> tile;
        if (tiles.TryGetValue(gameid, out tile) && tile != null)
        {
            tile.Init(data.Data, false);
        }
    }

    /// <summary>Shows how many online games wait for the player.</summary>
    public void SetOpenOnlineGames(int count)
    {
        OpenGamesCount.text = count.ToString();
        OpenGamesBadge.SetActive(count > 0);
    }

    /// <summary>
    /// Shows the invitations, then the games in the order given (server games, friendly games
    /// not among them, games waiting for an answer), then the games saved on this device; one a
    /// frame. The server's games are held by the game holder from now on (the open game keeps
    /// its own state).
    /// </summary>
    protected IEnumerator Fill(List<G> games, List<G> friendlys, List<G> waiting, List<NotifyCustomTwoPlayerGameCreated> invites, Guid focusid)
    {
        foreach (var entry in entries)
        {
            if (entry != null)
            {
                Destroy(entry);
            }
        }
        entries.Clear();
        tiles.Clear();

        var holder = GameHolderBase<G, P, S>.Instance;
        var me = ddNetIdentityManager.Instance.ddNetId;
        var online = games.Concat(friendlys).Concat(waiting).ToList();
        foreach (var game in online)
        {
            GameData<G, P, S> data;
            if (!holder.Games.TryGetValue(game.Id, out data))
            {
                data = holder.Games[game.Id] = new GameData<G, P, S>();
            }
            if (game.Id != holder.CurrentGameGuid)
            {
                // Held as the server's game again, also after its replay was watched.
                data.Data = game;
                data.IsLocal = false;
            }
            if (data.LocalPlayers.Count == 0 && game.Players.ContainsKey(me))
            {
                data.LocalPlayers.Add(me);
            }
        }

        foreach (var invite in invites)
        {
            var entry = Instantiate(InvitePrefab, GamesList);
            entry.gameObject.SetActive(true);
            entry.Init(invite);
            entries.Add(entry.gameObject);
            yield return null;
        }

        foreach (var game in online.Concat(LoadLocalGames()))
        {
            if (tiles.ContainsKey(game.Id))
            {
                continue;
            }
            var tile = Instantiate(RunningGamePrefab, GamesList);
            tile.gameObject.SetActive(true);
            tiles[game.Id] = tile;
            entries.Add(tile.gameObject);
            tile.Init(holder.Games[game.Id].Data, game.Id == focusid);
            yield return null;
        }
    }

    /// <summary>
    /// The local games saved on this device, put into the game holder (a game the holder has
    /// already is taken from it). The computer plays the seats whose name marks an AI ("Name
    /// (AI)"); the other seats sit at this device.
    /// </summary>
    protected List<G> LoadLocalGames()
    {
        var holder = GameHolderBase<G, P, S>.Instance;
        var games = new List<G>();
        foreach (var path in UnifiedIO.Directory.GetFiles(LocalGamesFolder, "*.gam"))
        {
            G game;
            try
            {
                game = JsonHelper.Deserialize<G>(UnifiedIO.File.ReadText(path));
            }
            catch (Exception e)
            {
                Db.LogError("OnlinePlayManagerBase: unreadable saved game " + path + ": " + e.Message);
                continue;
            }
            GameData<G, P, S> data;
            if (holder.Games.TryGetValue(game.Id, out data) && data.Data != null)
            {
                games.Add(data.Data);
                continue;
            }
            data = new GameData<G, P, S> { Data = game, IsLocal = true };
            foreach (var player in game.PlayerGuidsSorted.Select(id => game.Players[id]))
            {
                if (player.Name != null && player.Name.Contains("("))
                {
                    data.AiPlayers.Add(player.Id);
                }
                else
                {
                    data.LocalPlayers.Add(player.Id);
                }
            }
            holder.Games[game.Id] = data;
            games.Add(game);
        }
        return games;
    }

    /// <summary>
    /// The server's news about games, from the message feed.
    /// </summary>
    private void RegisterListeners()
    {
        // Two queued players were paired: the list shows the new game, and the ranked-queue state
        // follows the server's.
        LPManager.Instance.AddListener(typeof(GameCreatedMessage), (sender, args) =>
        {
            var msg = (GameCreatedMessage)args.Message;
            NetHelpers.CheckIfUserIsInRankedQueue(ddNetIdentityManager.Instance.GamePrefix);
            NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
            MyGamesAPICall(msg.GameId);
        });

        // The ranking of an ended online game: kept with the game, and shown on the end screen
        // when it is the open game; the game no longer waits for the player.
        LPManager.Instance.AddListener(typeof(EndOfGameRankingMessage), (sender, args) =>
        {
            var msg = (EndOfGameRankingMessage)args.Message;
            NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
            GameData<G, P, S> data;
            if (!GameHolderBase<G, P, S>.Instance.Games.TryGetValue(msg.GameId, out data) || data.Data == null)
            {
                Db.Log("Ranking received for a game that does not exist on client");
                return;
            }
            if (data.Data.NetworkGameInfos == null)
            {
                data.Data.NetworkGameInfos = new NetworkGameInfos();
            }
            data.Data.NetworkGameInfos.EloMatchResults = msg.EloMatchResults;
            if (GameHolderBase<G, P, S>.Instance.CurrentGameGuid == msg.GameId)
            {
                MessageManager.Instance.TryDisplay(new DisplayEndOfGameRankingCommand(msg.EloMatchResults, msg.GameId));
            }
            else
            {
                UpdateGame(msg.GameId);
            }
        });

        // The opponent claimed the game because the player's time ran out.
        LPManager.Instance.AddListener(typeof(EndGameBecauseOfDueTimeMessage), (sender, args) =>
        {
            var msg = (EndGameBecauseOfDueTimeMessage)args.Message;
            GameData<G, P, S> data;
            if (!GameHolderBase<G, P, S>.Instance.Games.TryGetValue(msg.GameId, out data) || data.Data == null)
            {
                Db.Log("Game end received for a game that does not exist on client");
                return;
            }
            data.Data.MetaGameInfos.GameEnded = true;
            data.Data.MetaGameInfos.WinnerId = msg.Winner == 1 ? data.Data.PlayerTwoID : data.Data.PlayerOneID;
            MessageManager.Instance.DisplayEndGameBecauseOfDueTime(msg.Winner, msg.GameId, args.Priority);
            UpdateGame(msg.GameId);
        });

        LPManager.Instance.AddListener(typeof(AiTakeOverMessage), (sender, args) =>
        {
            var msg = (AiTakeOverMessage)args.Message;
            MessageManager.Instance.TryDisplay(new DisplayAiTakeOverCommand(msg.PlayerId, msg.GameId));
        });
    }
}
