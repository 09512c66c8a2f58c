using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar above every screen: it knows whether the player is in the menu or in a game, answers
/// the back key (Escape) and keeps its turn timer, victory button, tutorial step and connection
/// light up to date.
/// </summary>
public abstract class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager>
{
    public Text timer;

    /// <summary>
    /// Claims the victory when the opponent's turn time has run out (VictoryClicked).
    /// </summary>
    public GameObject VictoryButton;

    public Text TutorialStateText;

    public Image ConnectivityImage;

    public GameState State { get; private set; }

    public void ChangeState(GameState state)
    {
        State = state;
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackPressed();
        }
        UpdateData();
    }

    /// <summary>
    /// The back key.
    /// </summary>
    protected abstract void BackPressed();

    /// <summary>
    /// Runs every frame to refresh the timer.
    /// </summary>
    protected abstract void UpdateData();

    public abstract void MatchMakerClicked();

    /// <summary>
    /// Ends the open game as won because the opponent's time is out.
    /// </summary>
    protected abstract void DoVictory();

    public void VictoryClicked()
    {
        SetVictoryState(false);
        DoVictory();
    }

    protected void SetVictoryState(bool canClaim)
    {
        VictoryButton.SetActive(canClaim);
    }

    public void SetTutorialState(string step)
    {
        TutorialStateText.text = step;
    }

    public void SetConnectivity(Color color)
    {
        ConnectivityImage.color = color;
    }
}
