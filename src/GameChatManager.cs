using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat of an online game: the messages of both players, oldest first, and a "new message"
/// sign until the chat is opened.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public Text ChatText;
    public GameObject NewMessageAnim;

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance == this)
        {
            NewMessageAnim.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the chat for a game. The chat only shows what AddChat gives it (there is no sending),
    /// so nothing of the game's setup is kept.
    /// </summary>
    public void Setup(string playerName, Guid gameId, int playerIndex, bool canSend, Guid playerId)
    {
    }

    public void Clear()
    {
        ChatText.text = string.Empty;
        HideAnims();
    }

    /// <param name="animate">True for a message the local player has not seen: the new-message sign shows.</param>
    public void AddChat(string message, int index, string name, bool animate)
    {
        ChatText.text = ChatText.text.Length == 0 ? name + ": " + message : ChatText.text + "\n" + name + ": " + message;
        if (animate)
        {
            NewMessageAnim.SetActive(true);
        }
    }

    public void HideAnims()
    {
        NewMessageAnim.SetActive(false);
    }
}
