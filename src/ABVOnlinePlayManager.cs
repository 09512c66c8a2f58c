/*
 * Loads and refreshes the signed-in player's online games for this game's client. UpdateGame asks
 * the game hub for one game. If the holder still lists that game, it stores the reply and lets the
 * base class and the next-game manager refresh. MyGamesAPICall works as a promise chain: log in or
 * register, show a cancellable loading block, fetch the user's games, then fetch the notification
 * thread. From the two replies it sets the server time and account id, merges the server games
 * into allgames, collects friendly games and this game's two-player invites, and hands all of it
 * to the Fill coroutine. MyGamesAPICallOld runs the same chain through the plain MyGames request.
 */
using Assets.Scripts.ABVHubs;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.ABV.Model;
using Newtonsoft.Json;
using Promises;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Binds the shared online-play base to this game's Game, Player and Statistics model types, so
/// every holder lookup and hub call below works on those types.
/// </summary>
public class ABVOnlinePlayManager : OnlinePlayManagerBase<Game, Player, Statistics>
{
    public ABVOnlinePlayManager()
    {
    }

    /// <summary>
    /// The id is checked twice, once before the request and again inside the reply, because the
    /// game can leave the holder's list while the hub call is outstanding; on either miss the
    /// update is only logged and nothing is stored.
    /// </summary>
    public override void UpdateGame(Guid gameid)
    {
        if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.ContainsKey(gameid))
        {
            _GarvoVoLibs.Db.LogError("OnlinePlayManagerBase::UpdateGame with GameId that is not in gameslist.");
        }
        else
        {
            MessageManager.GameHub.Game(new GameSignal() { GameId = gameid}).Done(delegate (GameReplySignal<Game> reply)
            {
                if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.ContainsKey(gameid))
                {
                    _GarvoVoLibs.Db.Log("OnlinePlayManagerBase::UpdateGame::MessageManager.GameHub.Game::Done with GameId that is not in gameslist: " + gameid);
                }
                else
                {
                    // The reply's game goes through RefitGame before it replaces the stored Data,
                    // and base.UpdateGame runs only after that, so the base class sees the new
                    // data.
                    this.RefitGame(reply.Game);
                    zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[gameid].Data = reply.Game;
                    base.UpdateGame(gameid);
                    // Guid.Empty means no game is currently open, so the next-game manager is
                    // refreshed only while one is.
                    if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid != Guid.Empty)
                    {
                        zfMonoBehaviourSingleton<GoToNextGameManager>.Instance.UpdateData();
                    }
                }
            });
        }

    }

    /// <summary>
    /// Each step runs inside the previous step's Done callback: login, then the game list, then the
    /// notification thread, and only then Fill.
    /// </summary>
    public override void MyGamesAPICall(Guid focusid)
    {
                    zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.RegisterOrLogin().Done(delegate (string token)
                    {
                        // Cancelling the loading block restarts the whole app rather than just
                        // this request.
                        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.LocalizationManager.GetTermTranslation("Loading running games"), I2.Loc.LocalizationManager.GetTermTranslation("Cancel"), delegate
                        {
                            zfMonoBehaviourSingleton<MessageManager>._.RestartApp();
                        }, 7f, false);
                        // Unlike MyGamesAPICallOld, this request carries the SRManager session id;
                        // Always hides the loading block once this game-list request settles.
                        MessageManager.GameHub.MyGamesStreamingWithoutSerialization(new ddNet.BaseLogic.ddNetMessaging.Signals.GuidSignal(zfMonoBehaviourSingleton<SRManager>._.SessionID))
                        .Done(delegate (MyGamesReplySignal<Game> games)
                    {
                        Assets._GarvoVoLibs.Net.Net.Social.RequestNotificationsThreadForUser(new ddNet.BaseLogic.ddNetMessaging.Signals.StringSignal(zfMonoBehaviourSingleton<ddNetIdentityManager>._.GamePrefix)).Done(delegate (ddNet.BaseLogic.ddNetMessaging.Signals.Chat.ChatThreadSignal chatThreadSignal)
                        {
                            // Shared state is set before the lists are built: the server clock in
                            // UTC and the account id, which ABVRunningGame.Init uses to tell the
                            // opponent from the local player.
                            zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time = games.ServerTime.ToUniversalTime();
                            zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id = games.UserId;
                            Guid myDDNetID = zfMonoBehaviourSingleton<ddNetIdentityManager>._.ddNetId;

                            List<Game> endedGames = games.UnarchivedEndedGames;
                            // Only running games are kept, and games where it is the local
                            // player's turn come first: OrderByDescending on a bool puts true
                            // before false, and LINQ keeps the server order within each group.
                            List<Game> gamesWithoutCurrent = games.Games.Where(game => !game.MetaGameInfos.GameEnded).OrderByDescending(game => game.CurrentPlayer == myDDNetID).ToList();
                            // A missing ended-games list is treated as empty so the Concat below
                            // never receives null.
                            if (endedGames == null)
                            {
                                endedGames = new List<Game>();

                            }
                            // Friendly games are read from allgames before this reply is merged
                            // in, so they reflect what was already stored.
                            var friendlys = new List<Game>();
                            foreach (Game g in allgames.Values)
                            {
                                if (g.MetaGameInfos.GameType == GameType.Friendly)
                                {
                                    friendlys.Add(g);
                                }

                            }
                            List<Game> serverGames = new List<Game>();

                            // Ended games come first in serverGames; e.g. 2 ended and 3 running
                            // games give 5 entries with the ended two at the front.
                            serverGames.AddRange(endedGames.Concat(gamesWithoutCurrent));

                            foreach (Game game in serverGames)
                            {
                                this.RefitGame(game);
                                // Storing by id overwrites any earlier copy of the same game, so
                                // repeated loads do not add duplicates.
                                this.allgames[game.Id] = game;
                            }
                            // A notification counts as an invite only if its type string equals
                            // the full type name of NotifyCustomTwoPlayerGameCreated and its
                            // prefix matches the ParameterHolder prefix; invites for other games
                            // are skipped.
                            var invitesForMe = new List<NotifyCustomTwoPlayerGameCreated>();
                            foreach (ChatThreadMessage m in chatThreadSignal.ChatThread.ChatMessages)
                            {
                                if (m.Notification != null)
                                {
                                    if (m.Notification.MessageType == typeof(NotifyCustomTwoPlayerGameCreated).ToString())
                                    {
                                        NotifyCustomTwoPlayerGameCreated notificationMessage = m.Notification as NotifyCustomTwoPlayerGameCreated;
                                        if (notificationMessage.GamePrefix != zfMonoBehaviourSingleton<ParameterHolder>._.Prefix)
                                        {
                                            continue;
                                        }

                                        invitesForMe.Add(notificationMessage);

                                    }

                                }

                            }

                            // Fill receives the server games, the friendly games, an empty third
                            // list and the invites, with focusid passed on unchanged.
                            StartCoroutine(Fill(serverGames, friendlys, new List<Game>(), invitesForMe, focusid));
                        });
                    }).Always(delegate { zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock(); });
                    });
    }

    /// <summary>
    /// Same chain as MyGamesAPICall, but it requests the list through MyGames with an empty signal
    /// instead of the session-id call; the steps after the reply are the same.
    /// </summary>
    public void MyGamesAPICallOld(Guid focusid)
    {
        zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.RegisterOrLogin().Done(delegate (string token)
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.LocalizationManager.GetTermTranslation("Loading running games"), I2.Loc.LocalizationManager.GetTermTranslation("Cancel"), delegate
            {
                zfMonoBehaviourSingleton<MessageManager>._.RestartApp();
            }, 7f, false);
            MessageManager.GameHub.MyGames(new ddNet.BaseLogic.ddNetMessaging.Signals.EmptySignal())
            .Done(delegate (MyGamesReplySignal<Game> mygamessignal)
            {
                Assets._GarvoVoLibs.Net.Net.Social.RequestNotificationsThreadForUser(new ddNet.BaseLogic.ddNetMessaging.Signals.StringSignal(zfMonoBehaviourSingleton<ddNetIdentityManager>._.GamePrefix))
                                                        .Done(delegate (ddNet.BaseLogic.ddNetMessaging.Signals.Chat.ChatThreadSignal chatThreadSignal)
                                                        {
                                                            zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time = mygamessignal.ServerTime.ToUniversalTime();
                                                            zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id = mygamessignal.UserId;
                                                            Guid myDDNetID = zfMonoBehaviourSingleton<ddNetIdentityManager>._.ddNetId;
                                                            List<Game> endedGames = mygamessignal.UnarchivedEndedGames;
                                                            List<Game> gamesWithoutCurrent = mygamessignal.Games.Where(game => !game.MetaGameInfos.GameEnded).OrderByDescending(game => game.CurrentPlayer == myDDNetID).ToList();
                                                            if (endedGames == null)
                                                            {
                                                                endedGames = new List<Game>();

                                                            }
                                                            var friendlys = new List<Game>();
                                                            foreach (Game g in allgames.Values)
                                                            {
                                                                if (g.MetaGameInfos.GameType ==GameType.Friendly)
                                                                {
                                                                    friendlys.Add(g);
                                                                }

                                                            }
                                                            List<Game> serverGames = new List<Game>();

                                                            serverGames.AddRange(endedGames.Concat(gamesWithoutCurrent));

                                                            foreach (Game game in serverGames)
                                                            {
                                                                this.RefitGame(game);
                                                                this.allgames[game.Id] = game;
                                                            }
                                                            var invitesForMe = new List<NotifyCustomTwoPlayerGameCreated>();
                                                            foreach (ChatThreadMessage m in chatThreadSignal.ChatThread.ChatMessages)
                                                            {
                                                                if (m.Notification != null)
                                                                {
                                                                    if (m.Notification.MessageType == typeof(NotifyCustomTwoPlayerGameCreated).ToString())
                                                                    {
                                                                        NotifyCustomTwoPlayerGameCreated notificationMessage = m.Notification as NotifyCustomTwoPlayerGameCreated;
                                                                        if (notificationMessage.GamePrefix != zfMonoBehaviourSingleton<ParameterHolder>._.Prefix)
                                                                        {
                                                                            continue;
                                                                        }
                                                                        
                                                                        invitesForMe.Add(notificationMessage);

                                                                    }

                                                                }

                                                            }
                                                            
                                                            StartCoroutine(Fill(serverGames, friendlys, new List<Game>(), invitesForMe, focusid));
                                                        });
            })
            .Always(delegate { zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock(); });
        });
    }

    /// <summary>
    /// Hook called on each game before it is stored; this subclass leaves the game as the server
    /// sent it.
    /// </summary>
    protected override void RefitGame(Game g)
    {
    }
}
