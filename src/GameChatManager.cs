using System;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat of an online game: the messages of both players, oldest first, and a "new message"
/// sign until the chat is opened; the player writes to it with the text field and the send button.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public Text ChatText;
    public GameObject NewMessageAnim;
    public InputField ChatInput;

    private string playerName;
    private Guid gameId;
    private int playerIndex;
    private bool canSend;
    private Guid playerId;
    private string message = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance == this)
        {
            NewMessageAnim.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the chat for a game: what the player sends goes to that game's chat thread as the
    /// player and shows under the player's name and index (0 for player one, 1 for player two).
    /// </summary>
    public void Setup(string playerName, Guid gameId, int playerIndex, bool canSend, Guid playerId)
    {
        this.playerName = playerName;
        this.gameId = gameId;
        this.playerIndex = playerIndex;
        this.canSend = canSend;
        this.playerId = playerId;
    }

    /// <summary>The text field's onValueChanged: the message the send button sends.</summary>
    public void MessageChanged(string text)
    {
        message = text;
    }

    /// <summary>
    /// The send button: writes the message to the game's chat thread through the game hub, empties
    /// the text field and shows the message once the server has it.
    /// </summary>
    public void SendClicked()
    {
        if (!canSend || message.Length == 0)
        {
            return;
        }
        var text = message;
        message = ChatInput.text = string.Empty;
        MessageManager.GameHub.SendChatMessageToGame(new GameChatMessageSignal { GameId = gameId, PlayerId = playerId, Message = text })
            .Done(signal => AddChat(text, playerIndex, playerName, false));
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
