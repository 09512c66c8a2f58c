/// <summary>
/// Where the player is, as the top panel sees it: its back button and turn timer act on it.
/// </summary>
public enum GameState
{
    InMenu,
    InGame,
    Calculation,
    GameEnded,
    Skip
}
