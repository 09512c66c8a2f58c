using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// A thread of chat messages, oldest first.
    /// </summary>
    public class ChatThread
    {
        public Guid Id { get; set; }

        public List<ChatThreadMessage> ChatMessages { get; set; }
    }
}
