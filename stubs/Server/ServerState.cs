// Stand-in for the game's server: what it keeps, in memory — accounts, their chat threads and
// notifications, the feed messages waiting for an account, the ranked queues, the games, the
// answers to game calls by request id, bug reports and analytics events.
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetApiCommands;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Account
    {
        public Guid Id;
        public string DeviceId;
        public string DeviceType;
        public DateTime Created;
        public string MergeKey;

        /// <summary>When the account last reported being online, by game prefix.</summary>
        public readonly Dictionary<string, DateTime> LastOnline = new Dictionary<string, DateTime>();

        /// <summary>The account's notifications thread, by game prefix.</summary>
        public readonly Dictionary<string, ChatThread> Notifications = new Dictionary<string, ChatThread>();

        /// <summary>The account's chat threads with friends.</summary>
        public readonly List<ChatThreadWithFriendInfo> FriendThreads = new List<ChatThreadWithFriendInfo>();

        /// <summary>Feed messages not yet delivered (no connection was bound when they came).</summary>
        public readonly List<StreamMessage> Waiting = new List<StreamMessage>();

        /// <summary>Connections bound to the account by SignalRConnection, with their session.</summary>
        public readonly Dictionary<string, Guid> Connections = new Dictionary<string, Guid>();

        /// <summary>Answers (JSON) to the game calls already applied, by request id.</summary>
        public readonly Dictionary<Guid, string> Answered = new Dictionary<Guid, string>();

        /// <summary>The account's statistics over its ended games (Records).</summary>
        public readonly Statistics Statistics = new Statistics();

        /// <summary>The account's achievements, by game prefix (Records).</summary>
        public readonly AchievementInfo Achievements = new AchievementInfo();

        /// <summary>The account's ranking points (ELO), changed by each ranked game it ends.</summary>
        public int RankingPoints = 1000;

        /// <summary>The ended games the account has archived (no longer in its lists).</summary>
        public readonly HashSet<Guid> Archived = new HashSet<Guid>();

        /// <summary>The ended ranked games whose replays the account keeps.</summary>
        public readonly HashSet<Guid> Replays = new HashSet<Guid>();
    }

    public class ServerState
    {
        public ServerState(string contentFolder)
        {
            ContentFolder = contentFolder;
        }

        /// <summary>Everything here is changed under this lock.</summary>
        public readonly object Lock = new object();

        public string ContentFolder { get; private set; }

        public readonly Dictionary<Guid, Account> Accounts = new Dictionary<Guid, Account>();

        public readonly Dictionary<string, Account> AccountsByDevice = new Dictionary<string, Account>();

        /// <summary>Chat threads by id (the own threads and those with friends).</summary>
        public readonly Dictionary<Guid, ChatThread> ChatThreads = new Dictionary<Guid, ChatThread>();

        /// <summary>The ranked queue of each game prefix, by account.</summary>
        public readonly Dictionary<string, Dictionary<Guid, MatchMakingQueueRequest>> Queues =
            new Dictionary<string, Dictionary<Guid, MatchMakingQueueRequest>>();

        /// <summary>The games of the "abv" game hub, by id.</summary>
        public readonly Dictionary<Guid, Game> Games = new Dictionary<Guid, Game>();

        public readonly List<UploadLogApiCommand> BugReports = new List<UploadLogApiCommand>();

        public readonly List<KeyValuePair<string, JObject>> Events = new List<KeyValuePair<string, JObject>>();

        /// <summary>The device's account; a device seen for the first time registers one.</summary>
        public Account SignIn(string deviceId, string deviceType)
        {
            Account account;
            if (!AccountsByDevice.TryGetValue(deviceId, out account))
            {
                account = new Account { Id = Guid.NewGuid(), DeviceId = deviceId, Created = DateTime.UtcNow };
                Accounts[account.Id] = account;
                AccountsByDevice[deviceId] = account;
            }
            account.DeviceType = deviceType;
            return account;
        }

        public Dictionary<Guid, MatchMakingQueueRequest> Queue(string gamePrefix)
        {
            Dictionary<Guid, MatchMakingQueueRequest> queue;
            if (!Queues.TryGetValue(gamePrefix ?? string.Empty, out queue))
            {
                queue = Queues[gamePrefix ?? string.Empty] = new Dictionary<Guid, MatchMakingQueueRequest>();
            }
            return queue;
        }

        public ChatThread NotificationsThread(Account account, string gamePrefix)
        {
            ChatThread thread;
            if (!account.Notifications.TryGetValue(gamePrefix ?? string.Empty, out thread))
            {
                thread = new ChatThread { Id = Guid.NewGuid(), ChatMessages = new List<ChatThreadMessage>() };
                account.Notifications[gamePrefix ?? string.Empty] = thread;
                ChatThreads[thread.Id] = thread;
            }
            return thread;
        }

        /// <summary>The account's thread with itself (what SendChatMessage writes to).</summary>
        public ChatThread OwnThread(Account account)
        {
            ChatThread thread;
            if (!ChatThreads.TryGetValue(account.Id, out thread))
            {
                thread = ChatThreads[account.Id] = new ChatThread { Id = account.Id, ChatMessages = new List<ChatThreadMessage>() };
            }
            return thread;
        }
    }
}
