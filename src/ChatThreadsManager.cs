using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging;

/// <summary>
/// Receives the player's chat threads with friends from the server. The client has no screen that
/// shows them, so nothing of them is kept.
/// </summary>
public class ChatThreadsManager : zfMonoBehaviourSingleton<ChatThreadsManager>
{
    public void Init(List<ChatThreadWithFriendInfo> threads)
    {
    }
}
