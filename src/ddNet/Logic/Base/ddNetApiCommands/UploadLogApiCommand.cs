using System;

namespace ddNet.Logic.Base.ddNetApiCommands
{
    /// <summary>
    /// A bug report: the client's recent log, the player's description and, for a local game, the
    /// game (gzip-compressed JSON).
    /// </summary>
    public class UploadLogApiCommand : IddNetApiCommand
    {
        public Guid GameId { get; set; }

        public string Log { get; set; }

        public string DeviceType { get; set; }

        public string BugReport { get; set; }

        public string Version { get; set; }

        public string Prefix { get; set; }

        public DateTime BuildTimeStamp { get; set; }

        public byte[] ZippedJsonLocalGame { get; set; }
    }
}
