using System.Collections.Generic;

namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The building goes onto a free field in one of RowTypes (FarmField.RowType: 0 bottom, 1
    /// middle, 2 top of its column).
    /// </summary>
    public class RowEmptySpacePrecondition : PreconditionBase
    {
        public List<int> RowTypes { get; set; } = new List<int>();

        public RowEmptySpacePrecondition()
        {
            PreconditionType = PreconditionType.RowEmptySpaceForBuilding;
        }
    }
}
