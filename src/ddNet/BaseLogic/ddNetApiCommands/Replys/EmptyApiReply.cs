namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    /// <summary>
    /// The web API's answer to a call that returns nothing.
    /// </summary>
    public class EmptyApiReply
    {
    }
}
