using System;
using Assets.Scripts.Commands.Requests;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the running-games list: a game of the player (online, or saved on this device)
/// with its opponent, turn, whose move it is and the time left for it. Clicking the tile opens the
/// game; while the opponent's turn time is out, the victory button claims the game; the surrender
/// button gives it up.
/// </summary>
public abstract class RunningGameBase<G, P, S> : MonoBehaviour
    where G : IBaseGame<G, P, S>
    where P : IBasePlayer<P, S>
    where S : IGameStatistics
{
    public Button AcceptButton;
    public Button RejectButton;
    public Button SurrenderButton;
    public Button VictoryButton;

    /// <summary>Marks the tile of the game the list was opened for.</summary>
    public GameObject Focus;

    public Text Gametype;
    public Text OppenentName;
    public RawImage OpponentRawImage;
    public Text Turn;
    public Text TimeLeft;
    public Text ActionPending;

    /// <summary>The game the tile shows.</summary>
    protected G game;

    protected P opponent;

    /// <summary>While set, the time left is shown anew every frame.</summary>
    protected bool updatetime;

    /// <summary>
    /// Shows the game; infocus marks it as the one the list was opened for.
    /// </summary>
    public abstract void Init(G g, bool infocus);

    /// <summary>
    /// Shows the game's own settings (e.g. the buildings in play) from its additional data.
    /// </summary>
    protected abstract void AddAdditionalInfo(IAdditionalGameData additionalGameData);

    /// <summary>
    /// Shows or hides the game's own parts of the tile.
    /// </summary>
    protected abstract void SetVisibilityAdditionalElements(bool visible);

    protected virtual void Update()
    {
        if (updatetime && game != null)
        {
            UpdateTime();
        }
    }

    /// <summary>
    /// Shows the time left for the move due, against the server's clock (hours fold in the
    /// days). Once it is out and the opponent is on the move, the game can be claimed.
    /// </summary>
    protected void UpdateTime()
    {
        var infos = game.MetaGameInfos;
        if (infos.GameEnded || infos.NextTurnDueTime == DateTime.MaxValue || infos.NextTurnDueTime == default(DateTime))
        {
            TimeLeft.text = string.Empty;
            VictoryButton.gameObject.SetActive(false);
            return;
        }
        var timeLeft = infos.NextTurnDueTime.ToUniversalTime() - ServerTimeHolder.Instance.Time;
        if (timeLeft.TotalMilliseconds < 0)
        {
            TimeLeft.text = ScriptLocalization.Get("Out of Time");
            VictoryButton.gameObject.SetActive(opponent != null && game.CurrentPlayer == opponent.Id);
        }
        else
        {
            TimeLeft.text = ((int)timeLeft.TotalHours).ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" +
                            timeLeft.Seconds.ToString("00");
            VictoryButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the game (in place of the open one, if any).
    /// </summary>
    public void OpenClicked()
    {
        SoundManager.Instance.Play("Click");
        MessageManager.Instance.RequestChangeGame(game.Id);
    }

    /// <summary>
    /// Gives the game up once the player has confirmed it: the server ends it with the opponent
    /// as the winner, and the tile shows the ended game.
    /// </summary>
    public void SurrenderClicked()
    {
        SoundManager.Instance.Play("Click");
        var gameId = game.Id;
        YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Surrender Popup"), () =>
            MessageManager.GameHub.Surrender(new GuidSignal(gameId)).Done(reply =>
                OnlinePlayManagerBase<G, P, S>.Instance.ShowGames(gameId)), () => { });
    }

    /// <summary>
    /// Claims the game whose opponent's turn time is out; the tile shows the ended game when the
    /// server has taken the claim.
    /// </summary>
    public void VictoryClicked()
    {
        SoundManager.Instance.Play("Click");
        VictoryButton.gameObject.SetActive(false);
        var gameId = game.Id;
        MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(gameId)).Done(reply =>
        {
            OnlinePlayManagerBase<G, P, S>.Instance.ShowGames(gameId);
        });
    }
}
