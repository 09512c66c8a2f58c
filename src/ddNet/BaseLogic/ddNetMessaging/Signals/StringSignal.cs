namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// A hub call's argument that is one text (e.g. the game prefix).
    /// </summary>
    public class StringSignal
    {
        public StringSignal()
        {
        }

        public StringSignal(string s)
        {
            String = s;
        }

        public string String { get; set; }
    }
}
