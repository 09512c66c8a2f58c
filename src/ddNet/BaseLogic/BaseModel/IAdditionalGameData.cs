namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// Marks the title-specific settings a new game is created with (the new-game options).
    /// </summary>
    public interface IAdditionalGameData
    {
    }
}
