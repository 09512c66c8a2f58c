using System;
using System.Text;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net;
using Assets._GarvoVoLibs.Net.AccessToken;
using BestHTTP;
using Newtonsoft.Json.Linq;
using Promises;
using UnityEngine;

/// <summary>
/// Signs this device in at the game's server. The device is known by an id made on its first
/// start and kept in the player prefs; the server answers an access token for the device's
/// account (registering the account on the first sign-in). The token is a signed JSON web token:
/// its "sub" is the account's id (ddNetId), its "exp" when it runs out.
/// </summary>
public class ddNetIdentityManager : zfMonoBehaviourSingleton<ddNetIdentityManager>
{
    private const string DeviceIdKey = "ddNetDeviceId";

    /// <summary>Keeps the achievements off Steam (a setting of the build).</summary>
    public bool DisableSteam;

    private string accessToken;
    private DateTime accessTokenExpires;
    private Deferred<string> signingIn;

    /// <summary>The signed-in account; empty while nobody is signed in.</summary>
    public Guid ddNetId { get; private set; }

    /// <summary>The prefix of the game the account plays here (e.g. "abv").</summary>
    public string GamePrefix { get; private set; }

    /// <summary>The access token, for the calls that carry it.</summary>
    public string BearerToken
    {
        get { return accessToken; }
    }

    public void SetGamePrefix(string prefix)
    {
        GamePrefix = prefix;
    }

    /// <summary>True while an access token is held that has more than a minute left.</summary>
    public bool CheckCurrentBearerTokenValid()
    {
        return accessToken != null && ddNetId != Guid.Empty && accessTokenExpires > DateTime.UtcNow.AddMinutes(1);
    }

    /// <summary>
    /// Resolves with a valid access token: the one held, or a new one from the server. Rejected
    /// with the reason when the server cannot be reached or refuses.
    /// </summary>
    public Promise<string> RegisterOrLogin()
    {
        if (CheckCurrentBearerTokenValid())
        {
            var held = new Deferred<string>();
            held.Resolve(accessToken);
            return held.Promise();
        }
        if (signingIn != null)
        {
            return signingIn.Promise();
        }
        var def = signingIn = new Deferred<string>();
        var body = new JObject
        {
            { "DeviceId", DeviceId() },
            { "GamePrefix", GamePrefix },
            { "DeviceType", Application.platform.ToString() }
        };
        Uri uri;
        try
        {
            uri = new Uri(WebServiceHelper.Instance.BaseUrl + "token");
        }
        catch (Exception e)
        {
            signingIn = null;
            def.Reject(e.Message);
            return def.Promise();
        }
        var request = new HTTPRequest(uri, HTTPMethods.Post, (req, resp) =>
        {
            signingIn = null;
            string error;
            if (req.State != HTTPRequestStates.Finished || resp == null)
            {
                error = req.State + (req.Exception != null ? ": " + req.Exception.Message : string.Empty);
            }
            else
            {
                AccessTokenReply reply = null;
                try
                {
                    reply = JsonHelper.Deserialize<AccessTokenReply>(resp.DataAsText);
                }
                catch (Exception)
                {
                }
                if (resp.IsSuccess && reply != null && string.IsNullOrEmpty(reply.Error) && TakeToken(reply.AccessToken))
                {
                    Db.Log("Signed in as " + ddNetId);
                    def.Resolve(accessToken);
                    return;
                }
                error = reply != null && !string.IsNullOrEmpty(reply.Error) ? reply.Error : resp.StatusCode + " " + resp.Message;
            }
            Db.LogWarning("Sign-in failed: " + error);
            def.Reject(error);
        });
        request.RawData = Encoding.UTF8.GetBytes(body.ToString());
        request.Send();
        return def.Promise();
    }

    /// <summary>Forgets the account's token; the next RegisterOrLogin signs the device in again.</summary>
    public void Logout()
    {
        accessToken = null;
        accessTokenExpires = DateTime.MinValue;
        ddNetId = Guid.Empty;
    }

    private static string DeviceId()
    {
        var id = PlayerPrefs.GetString(DeviceIdKey);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString();
            PlayerPrefs.SetString(DeviceIdKey, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    /// <summary>Reads the account and the expiry from the token's claims; false for a token without them.</summary>
    private bool TakeToken(string token)
    {
        var parts = token == null ? new string[0] : token.Split('.');
        if (parts.Length != 3)
        {
            return false;
        }
        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            var account = Guid.Parse((string)claims["sub"]);
            var expires = DateTimeOffset.FromUnixTimeSeconds((long)claims["exp"]).UtcDateTime;
            accessToken = token;
            ddNetId = account;
            accessTokenExpires = expires;
            return true;
        }
        catch (Exception e)
        {
            Db.LogException("Unreadable access token", e);
            return false;
        }
    }
}
