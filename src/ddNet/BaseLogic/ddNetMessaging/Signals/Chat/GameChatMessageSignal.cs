using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    /// <summary>
    /// A player's message for the chat thread of a game.
    /// </summary>
    public class GameChatMessageSignal
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        public string Message { get; set; }
    }
}
