using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// One message of the message feed as the server pushes it: the message (JSON) and the full
    /// name of its type, which the client reads from the assembly of the game the prefix names.
    /// </summary>
    public class StreamMessage
    {
        public Guid MessageId { get; set; }

        public string GamePrefix { get; set; }

        public string MessageType { get; set; }

        public string Message { get; set; }
    }
}
