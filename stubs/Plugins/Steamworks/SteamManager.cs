// Stand-in for Steamworks.NET's SteamManager component, which starts the Steam client API. Steam
// is not running here, so the API never initialises.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>True once the Steam API has started; it never does without a running Steam client.</summary>
    public static bool Initialized
    {
        get { return false; }
    }
}
