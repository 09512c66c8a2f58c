// Stand-in for the UniRate plug-in (asks the player to rate the game in its store): the rate page
// is opened through Application.OpenURL when the device has a network connection.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private static UniRate instance;

    /// <summary>The store page where the game is rated.</summary>
    public string RateURL = string.Empty;

    /// <summary>The one UniRate object; made on first use as the plug-in does.</summary>
    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("UniRateManager").AddComponent<UniRate>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>Opens the rate page, or does nothing while the device is offline.</summary>
    public void RateIfNetworkAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        Application.OpenURL(RateURL);
    }
}
