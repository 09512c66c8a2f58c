using System;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// A seat handed to game creation: the player's id, name and portrait.
    /// </summary>
    public class PlayerIdNamePic
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }
    }
}
