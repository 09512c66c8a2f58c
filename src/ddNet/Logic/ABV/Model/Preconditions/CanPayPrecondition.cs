using System.Collections.Generic;

namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The player can pay Cost (WoodStone in wood or in stone).
    /// </summary>
    public class CanPayPrecondition : PreconditionBase
    {
        public Dictionary<RessourceType, int> Cost { get; set; } = new Dictionary<RessourceType, int>();

        public CanPayPrecondition()
        {
            PreconditionType = PreconditionType.CanPay;
        }
    }
}
