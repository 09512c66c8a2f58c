namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// How a cost in wood-or-stone is split when the side panel previews it.
    /// </summary>
    public static class TradeController
    {
        /// <summary>
        /// The stone-for-wood steps a preview shows (MainGameScreenManager.TryHUD's stonewoodstep).
        /// </summary>
        public static class TradeType
        {
            /// <summary>
            /// The pool as it is, nothing traded: a field's pool previewed before a worker goes there.
            /// </summary>
            public const int HUD = 0;
        }
    }
}
