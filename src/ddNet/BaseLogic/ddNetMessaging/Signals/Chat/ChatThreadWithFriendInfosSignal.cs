using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    /// <summary>
    /// The answer to MyChatThreadInfosWithFriends: the player's chat threads with friends.
    /// </summary>
    public class ChatThreadWithFriendInfosSignal
    {
        public List<ChatThreadWithFriendInfo> ChatThreadWithFriendInfos { get; set; }
    }
}
