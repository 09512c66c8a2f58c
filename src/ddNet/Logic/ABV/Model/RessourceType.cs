namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The building materials. WoodStone is a cost that may be paid in wood or in stone; no pool
    /// ever holds it.
    /// </summary>
    public enum RessourceType
    {
        Wood,
        Stone,
        Reed,
        WoodStone
    }
}
