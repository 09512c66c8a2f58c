namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    /// <summary>
    /// The answer to MergeKeySetRequestCommand: the signed-in account's merge key.
    /// </summary>
    public class MergeKeySetReply
    {
        public string MergeKey { get; set; }
    }
}
