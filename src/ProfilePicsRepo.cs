using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Promises;
using UnityEngine;

/// <summary>
/// Profile pictures by their image url: a name of a picture that ships with the game ("abv_std",
/// "AI_0" …) is loaded from Resources, an http(s) address is downloaded. Each picture is loaded
/// once; the promise gives the url and the texture, and fails when there is no such picture.
/// </summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
    /// <summary>The picture of a player without one.</summary>
    public string DefaultPic = "abv_std";

    private readonly Dictionary<string, Deferred<Tuple<string, Texture>>> pictures = new Dictionary<string, Deferred<Tuple<string, Texture>>>();

    // Downloads end on other threads; their results are taken in on the frame loop.
    private readonly ConcurrentQueue<Action> arrived = new ConcurrentQueue<Action>();

    public Promise<Tuple<string, Texture>> GetProfilePic(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            url = DefaultPic;
        }
        Deferred<Tuple<string, Texture>> picture;
        if (pictures.TryGetValue(url, out picture))
        {
            return picture.Promise();
        }
        picture = new Deferred<Tuple<string, Texture>>();
        pictures[url] = picture;
        var texture = Resources.Load<Texture>(url);
        if (texture != null)
        {
            picture.Resolve(Tuple.Create(url, texture));
        }
        else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            Download(url, picture);
        }
        else
        {
            Fail(url, picture);
        }
        return picture.Promise();
    }

    private void Download(string url, Deferred<Tuple<string, Texture>> picture)
    {
        Task.Run(async () =>
        {
            byte[] data = null;
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                {
                    data = await client.GetByteArrayAsync(url);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("ProfilePicsRepo: " + url + " could not be loaded: " + e.Message);
            }
            arrived.Enqueue(() =>
            {
                var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (data != null && texture.LoadImage(data))
                {
                    picture.Resolve(Tuple.Create(url, (Texture)texture));
                }
                else
                {
                    Fail(url, picture);
                }
            });
        });
    }

    /// <summary>A picture that could not be had is asked for anew next time.</summary>
    private void Fail(string url, Deferred<Tuple<string, Texture>> picture)
    {
        pictures.Remove(url);
        picture.Reject(Tuple.Create(url, (Texture)null));
    }

    private void Update()
    {
        Action result;
        while (arrived.TryDequeue(out result))
        {
            result();
        }
    }
}
