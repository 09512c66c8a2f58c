/*
 * Drives the top bar of the game screen by its GameState. BackPressed asks for a yes/no
 * confirmation before it returns to the menu from a game or quits from the menu. UpdateData shows
 * the turn countdown of a current RANDOM or OnlineSturmabgewehrt game, colours it by whose turn it
 * is, and turns on the victory state once a remote player's turn is overdue. DoVictory then shows
 * the end of game locally, asks the server to end it and moves to GameEnded. The current game is
 * read from GameHolder.
 */
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using Application = UnityEngine.Application;

public class ABVTopPanelManager : TopPanelManager
{
    protected override void BackPressed()
    {
        switch (State)
        {
            // All in-game states, including calculation, ended and skip, ask before returning to
            // the menu; the "no" action is empty, so declining only closes the panel.
            case GameState.InGame:
            case GameState.Calculation:
            case GameState.GameEnded:
            case GameState.Skip:
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("Really Menu"),
                    () => zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(),
                    () => { }, false);
                break;

            case GameState.InMenu:
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                    ScriptLocalization.Get("Really quit"), Application.Quit,
                    () => { }, false);
                break;
        }
    }

    /// <summary>
    /// Runs the timer only while in game; an empty current game guid means the game was left, so
    /// its timer and victory button go and the state falls back to the menu.
    /// </summary>
    protected override void UpdateData()
    {
        if (State == GameState.InGame)
        {
            if (GameHolder.Instance.CurrentGameGuid == System.Guid.Empty)
            {
                timer.text = string.Empty;
                SetVictoryState(false);
                ChangeState(GameState.InMenu);
                return;
            }

            // Only these two game types get a countdown; any other type, and these two while the
            // screen reloads, fall through to the clearing check below.
            if (GameHolder.Instance.Games.ContainsKey(GameHolder.Instance.CurrentGameGuid) &&
                (GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType ==
                    GameType.RANDOM ||
                 GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType ==
                    GameType.OnlineSturmabgewehrt))
            {
                if (!zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Reloading)
                {
                    // A negative difference means the turn is overdue.
                    var timeLeft =
                        GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid].Data.MetaGameInfos.
                                   NextTurnDueTime.ToUniversalTime() - ServerTimeHolder.Instance.Time;
                    // Red while player one is to move, cyan for anyone else.
                    if (GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer ==
                        GameHolder.Instance.GetCurrentGameData().Data.PlayerOneID)
                    {
                        timer.color = Color.red;
                    }
                    else
                    {
                        timer.color = Color.cyan;
                    }

                    if (timeLeft.TotalMilliseconds < 0)
                    {
                        timer.text = ScriptLocalization.Get("Out of Time");
                        var data = GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid];

                        // Victory is offered only when the overdue player is not a local one, the
                        // screen isn't reloading and the game hasn't ended; otherwise the victory
                        // state is left as it was and only "Out of Time" shows.
                        if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer) &&
                            !zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Reloading &&
                            !data.Data.MetaGameInfos.GameEnded)
                        {
                            SetVictoryState(true);
                        }
                    }
                    else if (GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid].Data.MetaGameInfos.
                                                NextTurnDueTime == System.DateTime.MaxValue)
                    {
                        SetVictoryState(false);
                        timer.text = string.Empty;
                    }
                    else
                    {
                        // Hours are whole total hours, so turns longer than a day keep counting
                        // up: 1 day 2 h 5 min 9 s left shows as "26:05:09".
                        timer.text = ((int) timeLeft.TotalHours).ToString("00") + ":" +
                                     timeLeft.Minutes.ToString("00") + ":" +
                                     timeLeft.Seconds.ToString("00");
                        SetVictoryState(false);
                    }

                    // Returning here keeps the clearing below from wiping the countdown just
                    // written.
                    return;
                }
            }

            // Without a current game, or for any game but a Replay, the timer and victory state
            // are cleared; a replay keeps whatever the timer showed.
            if (GameHolder.Instance.GetCurrentGameData() == null ||
                GameHolder.Instance.Games[GameHolder.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType !=
                GameType.Replay)
            {
                timer.text = string.Empty;
                SetVictoryState(false);
            }
        }
    }

    public override void MatchMakerClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        zfMonoBehaviourSingleton<MatchmakingSelectManager>.Instance.Init(false);
    }

    protected override void DoVictory()
    {
        var currentGame = GameHolder.Instance.GetCurrentGameData();
        if (currentGame == null)
        {
            return;
        }

        // player is 1 when the player whose turn ran out is player one, otherwise 0, and is passed
        // as is to the local end-of-game display.
        var player = 0;
        if (currentGame.Data.CurrentPlayer == currentGame.Data.PlayerOneID)
        {
            player = 1;
        }

        // The end of game is displayed before the server is asked; the state moves to GameEnded
        // only when the server request succeeds.
        zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayEndGameBecauseOfDueTime(player,
                                                                                         currentGame.Data.Id, false);
        MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(GameHolder.Instance.CurrentGameGuid))
                      .Done(reply => ChangeState(GameState.GameEnded));
    }
}
