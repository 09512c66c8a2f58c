using System.Collections.Generic;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// Fields fenced in together (FarmController works them out from the occupied borders).
    /// </summary>
    public partial class Pasture
    {
        public List<int> FarmFields { get; set; } = new List<int>();
    }
}
