/// <summary>
/// The online-play manager as BaseManagerHolder holds it, without its game's types.
/// </summary>
public interface IOnlinePlayManager
{
    /// <summary>Shows how many online games wait for the player.</summary>
    void SetOpenOnlineGames(int count);
}
