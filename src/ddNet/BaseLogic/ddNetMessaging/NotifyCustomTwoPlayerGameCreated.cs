namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Notification that another player made a game with this player and waits for the answer.
    /// </summary>
    public class NotifyCustomTwoPlayerGameCreated : NotificationBase
    {
        /// <summary>Name of the player who made the game.</summary>
        public string CreatorName { get; set; }
    }
}
