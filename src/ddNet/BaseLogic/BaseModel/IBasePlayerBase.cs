using System;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What the shared screens show of any player: id, name and portrait.
    /// </summary>
    public interface IBasePlayerBase
    {
        Guid Id { get; set; }

        string Name { get; set; }

        string ImageUrl { get; set; }
    }
}
