namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// A game's hub, as code that does not know the game holds it (Net.GameBase,
    /// ClientMessageManagerBase.GetGameHub).
    /// </summary>
    public interface IGameHubBase
    {
    }
}
