/*
 * Static network helpers that start a periodic online report and query the server for ranked queue
 * state, chat threads, games awaiting the player's turn and account merge data. Each query wraps
 * its server call in a new Deferred, pushes the answer into the matching manager, then settles the
 * returned promise so callers can chain on completion.
 */
using System;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.Logic.Base.ddNetApiCommands;
using Promises;
using UnityEngine;

namespace _DDNetSharedScripts.Helpers
{
	public class NetHelpers
	{
		public static Run CreateReportOnlineTask(string gamePrefix)
		{
			// Online status is checked on every tick, so no report is sent on ticks while offline.
			return Run.Every (30f, 30f, () => {
				if (SRManager._.IsOnline) {
					Net.Social.ReportOnline(new StringSignal(gamePrefix));
				}
			});
		}

		public static Promise<MatchMakingRequestInfoSignal> CheckIfUserIsInRankedQueue(string gamePrefix)
		{
			var def = new Deferred<MatchMakingRequestInfoSignal>();

			Net.MatchMaking.MatchMakingRequestInfo(new StringSignal(gamePrefix)).Done(signal => {
				// A positive requested-game count is treated as being in the ranked queue. The
				// promise resolves with the signal either way, and on failure neither manager call
				// is made.
				if (signal.MatchMakingQueueRequest.RequestedGamesCount > 0) {
					NewGameManager._.EnterRankedClicked();
				} else {
					NewGameManager._.ExitRankedClicked();
				}
				def.Resolve(signal);
			}).Fail(() => {
				def.Reject();
			});

			return def.Promise();
		}
		
		public static Promise CheckForChatMessages()
		{
			var def = new Deferred();

			Net.Social.MyChatThreadInfosWithFriends(new EmptySignal()).Done(signal => {
				ChatThreadsManager._.Init(signal.ChatThreadWithFriendInfos);
				def.Resolve();
			}).Fail(() => {
                def.Reject();
			});

			return def.Promise();
		}
		
		public static Promise CheckForOpenGamesWhereItIsMyTurn()
		{
			var def = new Deferred();

			MessageManager.GameHub.MyRunningGamesWithMyTurnCount(new EmptySignal()).Done(signal => {
				// Adds this game prefix's two-player-game-created notifications to the my-turn
				// count, so 2 games plus 1 such notification sets 3. If this request fails, only
				// the game count is set and the promise still resolves. The promise is rejected
				// only when the first call fails.
				Net.Social.RequestNotificationsThreadForUser(new StringSignal(ddNetIdentityManager._.GamePrefix)).Done(ct => {
					var count = ct.ChatThread.ChatMessages.Count(msg =>
						msg.Notification != null && msg.Notification.GamePrefix == ddNetIdentityManager._.GamePrefix &&
						msg.Notification.MessageType ==
						"ddNet.BaseLogic.ddNetMessaging.NotifyCustomTwoPlayerGameCreated");

					BaseManagerHolder.OnlinePlayManager.SetOpenOnlineGames(signal.Integer + count);
					def.Resolve();
				}).Fail(() => {
					BaseManagerHolder.OnlinePlayManager.SetOpenOnlineGames(signal.Integer);
					def.Resolve();
				});
			}).Fail(() => {
				def.Reject();
			});

			return def.Promise();
		}
		
		public static Promise<MergeKeySetReply> AccountMergeInfos()
		{
			Deferred<MergeKeySetReply> def = new Deferred<MergeKeySetReply>();

			WebServiceHelper.Instance.ApiCall<MergeKeySetReply, MergeKeySetRequestCommand>(new MergeKeySetRequestCommand(), true).Done(wrapper => {
				// Only the reply inside the wrapper is passed on, and failures reject without
				// details.
				def.Resolve(wrapper.Reply);
			}).Fail(wrapper => {
				def.Reject();
			});
			
			return def.Promise();
		}
	}
}
