namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// WorkPhase: the players place their workers in turn. BreedingPhase: the round's end, while
    /// the players place their animals after breeding, each ending it with EndTurn.
    /// </summary>
    public enum GamePhase
    {
        WorkPhase,
        BreedingPhase
    }
}
