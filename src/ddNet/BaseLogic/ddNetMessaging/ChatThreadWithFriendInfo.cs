using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// A chat thread between the player and a friend.
    /// </summary>
    public class ChatThreadWithFriendInfo
    {
        public Guid FriendId { get; set; }
    }
}
