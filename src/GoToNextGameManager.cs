/*
 * Shows a button leading to the local player's next game, with the opponent's picture and name,
 * and switches to that game when clicked. UpdateData first hides and disables the button. If
 * online, it fetches the player's games from the game hub and adds any unknown ones to the shared
 * game holder. It then picks the eligible game with the earliest next turn due time and fills in
 * the button. Clicked uses the Guid stored by that last successful pick.
 */
using System;
using System.Linq;
using GalleLix.Util;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.ABV.Model;
using Stores;
using UnityEngine;
using UnityEngine.UI;

public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager> {
    [SerializeField]
    private RawImage profilePic;

    [SerializeField]
    private Text name;

    private Guid chosenGameGuid;

    public void UpdateData() {
        // Reset happens before the online check, so when offline the button stays hidden and
        // disabled.
        profilePic.gameObject.SetActive(false);
        name.gameObject.SetActive(false);
        GetComponent<Button>().interactable = false;

        if (!zfMonoBehaviourSingleton<SRManager>.Instance.IsOnline) {
            return;
        }

        Game nextgame = null;

        MessageManager.GameHub.MyGames(new EmptySignal()).Done(delegate(MyGamesReplySignal<Game> signal) {
            foreach (var game in signal.Games)
            {
                // Only games not yet held are added; existing entries keep their data and are not
                // refreshed from the reply.
                if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.ContainsKey(game.Id))
                {
                    zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[game.Id] =
                        new GameData<Game, Player, Statistics>();
                    zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[game.Id].Data =
                        game;
                }
            }

            foreach (var item in zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games)
            {
                // Skips local and multiplayer games, the game already open, games where it is not
                // this player's turn, ended games, and every game while the tutorial runs.
                if (item.Value.IsLocal ||
                    item.Value.Data.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.MultiPlayer ||
                    item.Key == zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid ||
                    item.Value.Data.CurrentPlayer != zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId ||
                    zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.InTutorial ||
                    item.Value.Data.MetaGameInfos.GameEnded)
                {
                    continue;
                }

                // Keeps the earliest due time: with games due at 10:00 and 09:00, the 09:00 game
                // wins; on a tie the first one seen stays.
                if (nextgame == null ||
                    nextgame.MetaGameInfos.NextTurnDueTime > item.Value.Data.MetaGameInfos.NextTurnDueTime)
                {
                    nextgame = item.Value.Data;
                }
            }

            if (nextgame == null)
            {
                profilePic.gameObject.SetActive(false);
                name.gameObject.SetActive(false);
                GetComponent<Button>().interactable = false;
                return;
            }

            profilePic.gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            GetComponent<Button>().interactable = true;

            // The opponent is the first player whose Id differs from the local ddNetId.
            var player = nextgame.Players.Values.First(playerInternal => playerInternal.Id != zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId);

            // The picture arrives asynchronously, so the name can show before the texture changes.
            zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(player.ImageUrl)
                .Done(tuple => { profilePic.texture = tuple.Item2; });
            name.text = player.Name;
            chosenGameGuid = nextgame.Id;
        });
    }

    public void Clicked()
    {
        // Checks the currently open game, not the chosen one, and archives and drops it if it has
        // ended.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded) {
            MessageManager.GameHub.ArchiveGame(new GuidSignal(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid));
            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.Remove(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
        }
        
        zfMonoBehaviourSingleton<MessageManager>.Instance.RequestChangeGame(chosenGameGuid);
    }
}
