namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using BestHTTP.SignalR.Hubs;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
    using Promises;

    /// <summary>
    /// The server's social hub: presence, chat threads and notifications.
    /// </summary>
    public class garvoVoSocialHub : Hub
    {
        public garvoVoSocialHub() : base("garvoVoSocialHub")
        {
        }

        /// <summary>Tells the server the player is online in the game with this prefix.</summary>
        public Promise<EmptySignal> ReportOnline(StringSignal gamePrefix)
        {
            return garvoVoSignalRHubRunner.Run<EmptySignal>(this, "ReportOnline", gamePrefix);
        }

        public Promise<ChatThreadWithFriendInfosSignal> MyChatThreadInfosWithFriends(EmptySignal signal)
        {
            return garvoVoSignalRHubRunner.Run<ChatThreadWithFriendInfosSignal>(this, "MyChatThreadInfosWithFriends", signal);
        }

        /// <summary>The player's notifications thread (game invitations, ...).</summary>
        public Promise<ChatThreadSignal> RequestNotificationsThreadForUser(StringSignal gamePrefix)
        {
            return garvoVoSignalRHubRunner.Run<ChatThreadSignal>(this, "RequestNotificationsThreadForUser", gamePrefix);
        }

        /// <summary>The player does not keep the replay of the ended game the signal names.</summary>
        public Promise<EmptySignal> RemoveReplayFromAccount(RemoveReplayFromAccountSignal signal)
        {
            return garvoVoSignalRHubRunner.Run<EmptySignal>(this, "RemoveReplayFromAccount", signal);
        }
    }
}
