namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// How a game came about. The name is shown through localization (its ToString is the term).
    /// </summary>
    public enum GameType
    {
        Local,
        LOCALRANDOM,
        RANDOM,
        Friendly,
        Normal,
        Tournament,
        TournamentNode,
        TeachMeInTutorial,
        Replay,
        Test,
        MultiPlayer,
        OnlineSturmabgewehrt
    }
}
