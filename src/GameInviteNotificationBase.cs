using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An invitation in the running-games list: another player made a game with the player.
/// </summary>
public abstract class GameInviteNotificationBase<G, P, S> : MonoBehaviour
    where G : IBaseGame<G, P, S>
    where P : IBasePlayer<P, S>
    where S : IGameStatistics
{
    /// <summary>Names who invites.</summary>
    public Text CreatorName;

    public void Init(NotifyCustomTwoPlayerGameCreated notification)
    {
        CreatorName.text = notification.CreatorName;
    }
}
