// Stand-in for Steamworks.NET's SteamStatsAndAchievements component, which sends achievement
// unlocks to Steam. Its calls go through SteamUserStats and so fail while Steam is not running.
using Steamworks;
using UnityEngine;

public class SteamStatsAndAchievements : MonoBehaviour
{
    private static SteamStatsAndAchievements instance;

    public static SteamStatsAndAchievements Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    public void UnlockAchievement(string name)
    {
        SteamUserStats.SetAchievement(name);
    }
}
