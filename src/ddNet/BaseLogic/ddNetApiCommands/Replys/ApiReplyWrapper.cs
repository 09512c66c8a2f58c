namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    /// <summary>
    /// What WebServiceHelper.ApiCall settles with: the reply (on success) or the error, and the
    /// HTTP status (0 when the server was not reached).
    /// </summary>
    public class ApiReplyWrapper<TReply>
    {
        public TReply Reply { get; set; }

        public string Error { get; set; }

        public int StatusCode { get; set; }
    }
}
