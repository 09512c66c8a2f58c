namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// Marks a title's per-account statistics type.
    /// </summary>
    public interface IGameStatistics
    {
    }
}
