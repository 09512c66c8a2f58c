namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// A player of a title whose statistics type is TStatistics.
    /// </summary>
    public interface IBasePlayer<TPlayer, TStatistics> : IBasePlayerBase
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        float Score { get; set; }
    }
}
