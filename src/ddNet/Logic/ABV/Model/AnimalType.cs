namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The four animal kinds. Any stands for room that takes an animal of any kind: it is a key of
    /// capacities only, never of a count of animals.
    /// </summary>
    public enum AnimalType
    {
        Sheep,
        Pig,
        Cow,
        Horse,
        Any
    }
}
