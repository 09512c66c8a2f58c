using ddNet.BaseLogic.BaseModel;

/// <summary>
/// The statistics panel's title-specific part: the title fills its own counters from the
/// account's statistics (AdditionalStats) and clears them (ClearAdditional).
/// </summary>
public abstract class StatisticsManager<TStats> : zfMonoBehaviourSingleton<StatisticsManager<TStats>>
    where TStats : IGameStatistics
{
    /// <summary>Shows the statistics.</summary>
    public void Init(TStats statistics)
    {
        AdditionalStats(statistics);
    }

    /// <summary>Empties the panel, so no earlier figures are shown while loading or after a failure.</summary>
    public void Clear()
    {
        ClearAdditional();
    }

    protected abstract void AdditionalStats(TStats statistics);

    protected abstract void ClearAdditional();
}
