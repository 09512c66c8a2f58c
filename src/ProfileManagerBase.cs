using System;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile screen's base: the signed-in player's id, the players' pictures the screens show,
/// and the own profile's statistics (ranked and friendly games won, lost and played, the ELO
/// score), which the title's profile loads from the server (LoadStatistics).
/// </summary>
public abstract class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
    /// <summary>
    /// The signed-in player's account id; Guid.Empty while nobody is signed in.
    /// </summary>
    public Guid myID
    {
        get { return ddNetIdentityManager.Instance.ddNetId; }
    }

    public Text GamesWonText;
    public Text GamesLostText;
    public Text GamesPlayedText;
    public Text FriendlyGamesWonText;
    public Text FriendlyGamesLostText;
    public Text FriendlyGamesPlayedText;
    public Text ELOText;

    /// <summary>
    /// The account whose profile is shown: the signed-in player's.
    /// </summary>
    public Guid ID
    {
        get { return myID; }
    }

    /// <summary>
    /// Loads the shown account's statistics from the server into the texts; a failure shows the
    /// error with a retry.
    /// </summary>
    protected abstract void LoadStatistics();

    /// <summary>
    /// The profile button (and the retry after a failed load): signs in and connects if needed,
    /// as the menu does, opens the profile and loads its statistics. Without a connection the error
    /// is shown with a retry.
    /// </summary>
    public void ProfileClicked()
    {
        zfTransitionQueueManager.Instance.Play("EnterProfile");
        LPManager.Instance.Login()
            .Done(connected => LoadStatistics())
            .Fail(error =>
            {
                LoadingBlockerManager.Instance.ShowBlock(error ?? "An error occured", "Ok", () =>
                {
                    LoadingBlockerManager.Instance.HideBlock();
                    ProfileClicked();
                });
            });
    }

    /// <summary>
    /// A player's picture by its image url. The promise always resolves, so a screen waiting for
    /// it goes on: a picture that cannot be had gives the default picture, and null when that
    /// cannot be had either.
    /// </summary>
    public static Promise<Texture> GetProfileImage(string url)
    {
        var def = new Deferred<Texture>();
        var repo = ProfilePicsRepo.Instance;
        repo.GetProfilePic(url)
            .Done(picture => def.Resolve(picture.Item2))
            .Fail(failed =>
            {
                repo.GetProfilePic(repo.DefaultPic)
                    .Done(picture => def.Resolve(picture.Item2))
                    .Fail(none => def.Resolve(null));
            });
        return def.Promise();
    }
}
