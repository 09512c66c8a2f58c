using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small profile of a player of the open game (MainGameScreenManager.SmallProfileClicked):
/// name and picture; for an account on the server also its rank badge and its statistics, which
/// the title's profile loads (GetRank, GetStatistics). An AI or a player of a local game has no
/// account: the rank and statistics stay hidden.
/// </summary>
public abstract class SmallProfileManager : zfMonoBehaviourSingleton<SmallProfileManager>
{
    /// <summary>The profile's panel, shown by Init.</summary>
    public GameObject Panel;

    public Text NameText;
    public RawImage ProfileImage;
    public Text ELOText;
    public Text GamesWonText;
    public Text GamesLostText;
    public Text GamesPlayedText;

    /// <summary>The rank badges; the one of the player's rank is shown.</summary>
    public Image[] RankImages = new Image[0];

    /// <summary>Holds the rank and the statistics; hidden for a player without an account.</summary>
    public GameObject StatisticsPanel;

    public Button AddFriendButton;
    public Button AcceptFriendButton;
    public Button RejectFriendButton;

    /// <summary>The player shown.</summary>
    public Guid ID { get; private set; }

    /// <summary>Loads the shown player's rank from the server and shows its badge.</summary>
    protected abstract void GetRank();

    /// <summary>Loads the shown player's statistics from the server into the texts.</summary>
    protected abstract void GetStatistics();

    /// <summary>
    /// Shows the player. isAI: the player is an AI; noAccount: a local or tournament game's player,
    /// whose statistics are not looked up; own: a player of this device; the friend buttons show
    /// as the caller decided.
    /// </summary>
    public void Init(bool isAI, bool noAccount, Guid id, string name, string imageUrl, bool own,
        bool showFriendButton, bool showAcceptRejectFriend)
    {
        ID = id;
        Panel.SetActive(true);
        NameText.text = name;
        ProfileImage.texture = null;
        ProfileManagerBase.GetProfileImage(imageUrl).Done(texture =>
        {
            if (ID == id)
            {
                ProfileImage.texture = texture;
            }
        });
        AddFriendButton.gameObject.SetActive(showFriendButton);
        AcceptFriendButton.gameObject.SetActive(showAcceptRejectFriend);
        RejectFriendButton.gameObject.SetActive(showAcceptRejectFriend);
        foreach (var badge in RankImages)
        {
            badge.gameObject.SetActive(false);
        }
        ELOText.text = GamesWonText.text = GamesLostText.text = GamesPlayedText.text = string.Empty;
        var hasAccount = !isAI && !noAccount;
        StatisticsPanel.SetActive(hasAccount);
        if (hasAccount)
        {
            GetRank();
            GetStatistics();
        }
    }
}
