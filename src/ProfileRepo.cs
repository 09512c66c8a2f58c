using System;
using System.Collections.Generic;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using Promises;

/// <summary>
/// The profiles the client has fetched from the server for the signed-in account.
/// </summary>
public class ProfileRepo : zfMonoBehaviourSingleton<ProfileRepo>
{
    private Guid friendsOf;
    private Promise<Dictionary<Guid, FriendInfo>> friends;

    /// <summary>
    /// The account's friends by their id, fetched once from the server: the friends the account
    /// has a chat thread with (the server opens one when a friendship is made). A failed fetch is
    /// made again on the next call.
    /// </summary>
    public Promise<Dictionary<Guid, FriendInfo>> Friends(Guid accountId)
    {
        if (friends != null && friendsOf == accountId)
        {
            return friends;
        }
        var def = new Deferred<Dictionary<Guid, FriendInfo>>();
        friendsOf = accountId;
        var promise = friends = def.Promise();
        Net.Social.MyChatThreadInfosWithFriends(new EmptySignal())
            .Done(signal =>
            {
                var infos = new Dictionary<Guid, FriendInfo>();
                if (signal != null && signal.ChatThreadWithFriendInfos != null)
                {
                    foreach (var thread in signal.ChatThreadWithFriendInfos)
                    {
                        infos[thread.FriendId] = new FriendInfo { FriendId = thread.FriendId, AcceptedSelf = true };
                    }
                }
                def.Resolve(infos);
            })
            .Fail(signal =>
            {
                if (friends == promise)
                {
                    friends = null;
                }
                def.Reject();
            });
        return friends;
    }

    /// <summary>The account is left: what was fetched for it no longer holds.</summary>
    public void Logout()
    {
        friends = null;
        friendsOf = Guid.Empty;
    }
}
