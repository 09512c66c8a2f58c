namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A side of a farm field (and of the screen: player one's farm is on the Left). Top and
    /// Bottom walk along a column of three fields, Left and Right from column to column.
    /// </summary>
    public enum BorderDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
