using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging;

/// <summary>
/// Keeps the player's chat threads with friends, as the server last told them.
/// </summary>
public class ChatThreadsManager : zfMonoBehaviourSingleton<ChatThreadsManager>
{
    public List<ChatThreadWithFriendInfo> Threads { get; private set; }

    public void Init(List<ChatThreadWithFriendInfo> threads)
    {
        Threads = threads ?? new List<ChatThreadWithFriendInfo>();
    }
}
