using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// A hub call's argument or answer that is one id.
    /// </summary>
    public class GuidSignal
    {
        public GuidSignal()
        {
        }

        public GuidSignal(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; set; }
    }
}
