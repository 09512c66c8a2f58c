using System;
using Promises;
using UnityEngine;

/// <summary>
/// The profile screen's base: the signed-in player's id and the players' pictures the screens show.
/// </summary>
public abstract class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
    /// <summary>
    /// The signed-in player's account id; Guid.Empty while nobody is signed in.
    /// </summary>
    public Guid myID;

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
