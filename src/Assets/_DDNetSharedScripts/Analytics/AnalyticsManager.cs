/*
 * Returns a device id kept in PlayerPrefs, creating and storing a new GUID the first time, or
 * whenever the key is missing or holds the text "null".
 */
using System;
using UnityEngine;

namespace Assets._DDNetSharedScripts.Analytics
{
    public static class AnalyticsManager
    {
        private const string playerPrefsId = "ddnetanalyticsdeviceid";

        public static string GetDeviceId()
        {
            var id = PlayerPrefs.GetString(playerPrefsId, @"null");

            if (id == @"null")
            {
                id = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(playerPrefsId,id);
            }

            return id;
        }
    }
}
