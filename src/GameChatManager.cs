using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat of an online game: the messages of both players, oldest first, and a "new message"
/// sign until the chat is opened.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    /// <summary>One chat message; Index is the sender's seat (0 = player one, 1 = player two).</summary>
    public class ChatLine
    {
        public string Message;
        public int Index;
        public string Name;
    }

    public Text ChatText;
    public GameObject NewMessageAnim;

    public readonly List<ChatLine> Lines = new List<ChatLine>();

    public string PlayerName { get; private set; }
    public Guid GameId { get; private set; }
    /// <summary>The local player's seat (0 = player one, 1 = player two).</summary>
    public int PlayerIndex { get; private set; }
    /// <summary>Whether the local player may write in this game's chat.</summary>
    public bool CanSend { get; private set; }
    public Guid PlayerId { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance == this)
        {
            NewMessageAnim.SetActive(false);
        }
    }

    public void Setup(string playerName, Guid gameId, int playerIndex, bool canSend, Guid playerId)
    {
        PlayerName = playerName;
        GameId = gameId;
        PlayerIndex = playerIndex;
        CanSend = canSend;
        PlayerId = playerId;
    }

    public void Clear()
    {
        Lines.Clear();
        ChatText.text = string.Empty;
        HideAnims();
    }

    /// <param name="animate">True for a message the local player has not seen: the new-message sign shows.</param>
    public void AddChat(string message, int index, string name, bool animate)
    {
        Lines.Add(new ChatLine { Message = message, Index = index, Name = name });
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
