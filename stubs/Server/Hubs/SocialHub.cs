// Stand-in for the game's server: the social hub's calls (presence, chat threads, notifications).
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;

namespace GameServer
{
    public class SocialHub
    {
        private readonly ServerState state;

        public SocialHub(ServerState state)
        {
            this.state = state;
        }

        public EmptySignal ReportOnline(Caller caller, StringSignal gamePrefix)
        {
            caller.Account.LastOnline[gamePrefix.String ?? string.Empty] = DateTime.UtcNow;
            return new EmptySignal();
        }

        public ChatThreadWithFriendInfosSignal MyChatThreadInfosWithFriends(Caller caller, EmptySignal signal)
        {
            return new ChatThreadWithFriendInfosSignal { ChatThreadWithFriendInfos = new List<ChatThreadWithFriendInfo>(caller.Account.FriendThreads) };
        }

        public ChatThreadSignal RequestNotificationsThreadForUser(Caller caller, StringSignal gamePrefix)
        {
            return new ChatThreadSignal { ChatThread = state.NotificationsThread(caller.Account, gamePrefix.String) };
        }

        /// <summary>The account no longer keeps the replay of the game.</summary>
        public EmptySignal RemoveReplayFromAccount(Caller caller, RemoveReplayFromAccountSignal signal)
        {
            caller.Account.Replays.Remove(signal.GameId);
            return new EmptySignal();
        }
    }
}
