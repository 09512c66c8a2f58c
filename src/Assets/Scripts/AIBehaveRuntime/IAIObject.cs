namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// A scene object that provides one AI opponent of type Q for games of type G. AIHolderBase
    /// calls one of the Init methods and then reads AI.
    /// </summary>
    public interface IAIObject<Q, G>
    {
        /// <summary>
        /// The AI instance; set by Init.
        /// </summary>
        Q AI { get; }

        /// <summary>
        /// Creates the AI for the given player number, once.
        /// </summary>
        void Init(int playernumber);

        /// <summary>
        /// Creates the AI for the given player number and game; forceinit creates it anew.
        /// </summary>
        void Init(int playernumber, G game, bool forceinit);
    }
}
