using System;
using System.Collections.Generic;
using _DDNetSharedScripts.Helpers;
using Assets.Scripts.Commands.Displays;
using ddNet.BaseLogic.BaseModel;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The menu screen: it is shown once the intro ends or a game is left, and starts the games made
/// on this device.
/// </summary>
public abstract class MenuScreenManagerBase<G, P, S> : zfMonoBehaviourSingleton<MenuScreenManagerBase<G, P, S>>
    where G : IBaseGame<G, P, S>
    where P : IBasePlayer<P, S>
    where S : IGameStatistics
{
    /// <summary>
    /// Turn time of a local game: nobody's clock runs in it, so it is long enough never to run out.
    /// </summary>
    private const int LocalTurnTimeMinutes = 900 * 1000;

    /// <summary>
    /// On while the matchmaker starts the next game by itself; the end screen then returns to the
    /// menu as soon as the ranking is shown.
    /// </summary>
    public bool AutoMatchMake;

    /// <summary>
    /// The game's own part of showing the menu.
    /// </summary>
    protected abstract void AdditionalSetup();

    /// <summary>
    /// The game's own settings of a new game (board size, buildings …).
    /// </summary>
    protected abstract IAdditionalGameData CreateAdditionalGameData(bool stripped);

    protected abstract void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType);

    /// <summary>
    /// Shows the menu: no game is open any more, the tutorial entry shows whether the tutorial is
    /// done, and the top panel is in the menu state.
    /// showMainMenu opens its start page; false leaves the page to the caller (e.g. the running
    /// games list).
    /// </summary>
    public void FullyLoaded(bool showMainMenu)
    {
        gameObject.SetActive(true);
        // The menu is where the client goes online: signing in opens the connection.
        zfMonoBehaviourSingleton<LPManager>.Instance.Login();
        AdditionalSetup();
        zfMonoBehaviourSingleton<TutorialMenuManager>.Instance.Init();
        zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InMenu);
        SoundManager.Instance.PlayIfDone("Theme");
        if (showMainMenu)
        {
            zfTransitionQueueManager.Instance.Play("EnterMenu");
        }
    }

    /// <summary>
    /// Opens the list of running games, filled afresh.
    /// </summary>
    public void RunningClicked()
    {
        OnlinePlayManagerBase<G, P, S>.Instance.ShowGames(Guid.Empty);
        zfTransitionQueueManager.Instance.Play("MenuToRunning");
    }

    /// <summary>
    /// The menu's play button: shows the menu and opens the running games.
    /// </summary>
    public void PlayClicked()
    {
        FullyLoaded(false);
        RunningClicked();
    }

    /// <summary>
    /// Opens the game, which the game holder holds (a push notification named it).
    /// </summary>
    public void ReloadGame(G game)
    {
        MessageManager.Instance.RequestChangeGame(game.Id);
    }

    /// <summary>
    /// A game that is not open has changed (a move arrived for it): its entry in the running games
    /// list and the count of the games waiting for the player are refreshed.
    /// </summary>
    public void UpdateGame(Guid gameId)
    {
        OnlinePlayManagerBase<G, P, S>.Instance.UpdateGame(gameId);
        NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
    }

    /// <summary>
    /// Opens the store page of the add-ons, which lists them afresh.
    /// </summary>
    public void DLCClicked()
    {
        zfMonoBehaviourSingleton<DLCManagerBase<G, P, S>>.Instance.Init();
        zfTransitionQueueManager.Instance.Play("MenuToDLC");
    }

    /// <summary>
    /// Starts a new game on this device with the settings CreateAdditionalGameData gives. The
    /// player at this device takes the first seat; the second seat is the computer (the AI the
    /// AI holder has selected for seat 1) or, without the computer, a second player at this device.
    /// </summary>
    public void StartLocalGame(bool againstComputer)
    {
        var playerName = PlayerPrefs.GetString("ProfileName");
        if (playerName == string.Empty)
        {
            playerName = ScriptLocalization.Get("Local Player");
        }
        var me = new PlayerIdNamePic
        {
            Id = Guid.NewGuid(),
            Name = playerName,
            ImageUrl = PlayerPrefs.GetString("ProfileImage", ddNetIdentityManager._.GamePrefix + "_STD")
        };

        PlayerIdNamePic opponent;
        if (againstComputer)
        {
            var aiIndex = AIHolder.Instance.SelectedAIIndex[1];
            opponent = new PlayerIdNamePic
            {
                Id = Guid.NewGuid(),
                Name = zfMonoBehaviourSingleton<ParameterHolder>.Instance.AINames[aiIndex] + " (AI)",
                ImageUrl = "AI_" + aiIndex
            };
        }
        else
        {
            opponent = new PlayerIdNamePic
            {
                Id = Guid.NewGuid(),
                Name = ScriptLocalization.Get("Local Player") + " 2",
                ImageUrl = me.ImageUrl
            };
        }

        var additionalGameData = CreateAdditionalGameData(false);
        LocalOrCustomGameStartedAnalytics(additionalGameData, GameType.Local);

        var aiPlayers = againstComputer ? new[] { opponent.Id } : new Guid[0];
        var localPlayers = againstComputer ? new[] { me.Id } : new[] { me.Id, opponent.Id };
        MessageManager.Instance.TryDisplay(new DisplayStartGameCommand(true, GameType.Local, aiPlayers,
            new List<PlayerIdNamePic> { me, opponent }, localPlayers, Guid.NewGuid(), LocalTurnTimeMinutes,
            additionalGameData));
    }
}
