using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The chat of an online game on the game screen: the chat button (with the new-message sign)
    /// opens and closes the chat panel, which holds the messages (the placeholder ChatText), the
    /// text field and the send button.
    /// </summary>
    public static class GameChatScene
    {
        public static void Build()
        {
            var game = Object.FindObjectOfType<MainGameScreenManager>();
            // On the additional canvas, which is shown while a game is open.
            game.ChatButton = Scene.Child("ChatButton", game.AdditionalCanvas.transform).AddComponent<Button>();
            Scene.Wire(game.ChatButton, game, "ChatClicked");
            var panel = Scene.Child("Chat", game.AdditionalCanvas.transform);
            game.ChatTweener = panel.AddComponent<zfUGUITweener>();
            var chat = panel.AddComponent<GameChatManager>();
            chat.NewMessageAnim = Scene.Child("NewMessageAnim", game.ChatButton.transform);
            chat.ChatInput = Scene.Child("ChatInput", panel.transform).AddComponent<InputField>();
            chat.ChatInput.onValueChanged.AddPersistentListener(chat, "MessageChanged");
            Scene.Wire(Scene.Child("Send", panel.transform).AddComponent<Button>(), chat, "SendClicked");
        }
    }
}
