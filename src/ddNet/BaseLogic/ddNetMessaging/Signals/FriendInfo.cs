using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// A friend of the signed-in account; AcceptedSelf: the account has accepted the friendship.
    /// </summary>
    public class FriendInfo
    {
        public Guid FriendId { get; set; }

        public bool AcceptedSelf { get; set; }
    }
}
