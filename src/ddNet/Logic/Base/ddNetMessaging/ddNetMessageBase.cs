namespace ddNet.Logic.Base.ddNetMessaging
{
    /// <summary>
    /// A message of the feed (LPManager.HandleMessage hands each to the listeners of its type).
    /// A game's record of moves is a list of them.
    /// </summary>
    public abstract class ddNetMessageBase
    {
    }
}
