namespace ddNet.BaseLogic.BaseController
{
    /// <summary>
    /// Whatever receives a game's callbacks: the client's message manager shows them, a dummy
    /// swallows them. Each title's logic casts it to its own interface.
    /// </summary>
    public interface IMessageManagerBase
    {
    }
}
