/// <summary>
/// The managers of the shared framework that code knowing only the base types reaches (set by the
/// game's message manager when it sets up the connection).
/// </summary>
public static class BaseManagerHolder
{
    public static IOnlinePlayManager OnlinePlayManager { get; set; }
}
