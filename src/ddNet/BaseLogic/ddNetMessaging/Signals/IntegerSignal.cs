namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// A hub call's answer that is one number (e.g. how many games wait for the player's move).
    /// </summary>
    public class IntegerSignal
    {
        public int Integer { get; set; }
    }
}
