using System;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What every game of every title has, whatever its player and statistics types.
    /// </summary>
    public interface IBaseGameBase
    {
        Guid Id { get; set; }
    }
}
