namespace Assets.Scripts.Commands.DisplayCommands
{
    /// <summary>
    /// The message manager a reloaded game of type TGame is replayed through
    /// (DisplayReloadGameV2CommandBase); each game supplies its own.
    /// </summary>
    public abstract class ReloadMessageManagerBase<TGame>
    {
    }
}
