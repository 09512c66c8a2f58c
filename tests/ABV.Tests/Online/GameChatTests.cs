/*
 * Checks the in-game chat both ways. The scene types and sends a message, and the RemotePlayer
 * reads the game's chat thread from the server and answers. The scene then leaves for the running
 * games list and reopens the game, where the answer waits behind the NewMessageAnim sign. Pairing
 * and opening reuse OnlineGamesTests.Pair and Open, and ChatText reads the Text shown under
 * ChatText.
 */
using System;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace ABV.Tests.Online
{
    /// <summary>The chat of an online game between the start's scene and a second player.</summary>
    public class GameChatTests : IDisposable
    {
        public void Dispose()
        {
            Example.Scene.ServerUrl = null;
        }

        private static string ChatText()
        {
            return Host.Find("ChatText").GetComponent<Text>().text;
        }

        [Fact]
        public void AMessageIsSentToTheGamesThreadAndTheAnswerShownWhenTheGameIsOpenedAgain()
        {
            using (var server = new OnlineServer())
            using (var other = new RemotePlayer(server))
            {
                // Single holds because Pair asked for one game.
                var gameId = OnlineGamesTests.Pair(server, other).Single();
                Assert.True(OnlineGamesTests.Open(server, gameId));
                var me = ddNetIdentityManager.Instance.ddNetId;
                var players = GameHolder.Instance.Games[gameId].Data.Players;

                Assert.Equal("ok", Host.Execute("click ChatButton"));
                // The input text is set by calling GameChatManager.MessageChanged directly rather
                // than by typing. After Send, the input field must be empty again.
                Assert.Equal("ok", Host.Execute("call GameChatManager.MessageChanged \"Hello\""));
                Assert.Equal("ok", Host.Execute("click Send"));
                // Shown lines have the form "Name: message", using the name stored for the local
                // player in the game data.
                Assert.True(OnlineServer.RunUntil(() => ChatText() == players[me].Name + ": Hello", 10f));
                Assert.Equal("", Host.Find("ChatInput").GetComponent<InputField>().text);

                // The server's thread confirms that the message's sender is the local account.
                var thread = other.Game<ChatThreadSignal>("RequestChatThreadForGame", new GuidSignal(gameId)).ChatThread;
                Assert.Equal(me, thread.ChatMessages.Single(m => m.Message == "Hello").Sender);
                other.Game<EmptySignal>("SendChatMessageToGame", new GameChatMessageSignal { GameId = gameId, PlayerId = other.Id, Message = "Hi" });

                // Back to the running games and into the game again: the answer waits behind the sign.
                Assert.Equal("ok", Host.Execute("click Open Menu"));
                Assert.Equal("ok", Host.Execute("click ToRunningGames"));
                Assert.True(OnlineServer.RunUntil(() => Host.Find("RunningGame(Clone)") != null, 10f));
                Assert.Equal("ok", Host.Execute("click RunningGame(Clone)"));
                // The sign may take up to 30 to appear. Opening the chat removes it.
                Assert.True(OnlineServer.RunUntil(() => Host.Find("NewMessageAnim") != null, 30f));
                Assert.Equal("ok", Host.Execute("click ChatButton"));
                Assert.Null(Host.Find("NewMessageAnim"));
                // Lines are joined by a newline in the order sent: the player's own Hello first,
                // then the other player's Hi.
                Assert.Equal(players[me].Name + ": Hello\n" + players[other.Id].Name + ": Hi", ChatText());
            }
        }
    }
}
