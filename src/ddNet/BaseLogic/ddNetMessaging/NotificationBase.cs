namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// A notification of a chat thread. Each kind is a subclass; MessageType is its full type
    /// name.
    /// </summary>
    public abstract class NotificationBase
    {
        public string GamePrefix { get; set; }

        public string MessageType
        {
            get { return GetType().ToString(); }
        }
    }
}
