namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// A hub call's argument or answer that carries nothing.
    /// </summary>
    public class EmptySignal
    {
    }
}
