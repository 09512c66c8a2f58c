// Stand-in for Steamworks.NET's SteamUserStats (Steam's stats and achievements API). Like the real
// wrapper, a call while the Steam API is not initialised (always here) throws.
using System;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName)
        {
            TestIfAvailable();
            return false;
        }

        public static bool StoreStats()
        {
            TestIfAvailable();
            return false;
        }

        private static void TestIfAvailable()
        {
            if (!SteamManager.Initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }
    }
}
