using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// A message of a chat thread: a text from a player, or a notification the server wrote.
    /// </summary>
    public class ChatThreadMessage
    {
        public Guid Sender { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }

        /// <summary>The notification the message carries; null for a player's text.</summary>
        public NotificationBase Notification { get; set; }
    }
}
