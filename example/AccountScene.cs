using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the scene holds for the account side: the profile page with its statistics panel and
    /// the achievements screen (one icon per achievement), the small profile of a game's player
    /// with its rank badges and close button, the achievements' manager and notifications, the push
    /// set-up, the bug report panel (description field and send button) and the rating page. The
    /// panels start hidden.
    /// </summary>
    public static class AccountScene
    {
        /// <summary>The achievements, as the achievements screen shows them.</summary>
        public static readonly string[] Achievements =
        {
            "Noob", "ELOquent", "Peasant", "Farmer", "LandOwner", "Agricola", "TruffleFarmer", "Horsetrader",
            "DairyFarmer", "Sheepherder", "WoodCutter", "Mason", "ReedWeaver", "Builder"
        };

        /// <summary>The number of rank badges (ranks 0 to 9).</summary>
        public const int Ranks = 10;

        public static void Build()
        {
            // The profile page holds the statistics and the achievements screen.
            var profile = new GameObject("ProfileManager").AddComponent<ABVProfileManager>();
            new GameObject("StatisticsManager").AddComponent<ABVStatisticsManager>().transform.SetParent(profile.transform);

            var small = new GameObject("SmallProfile").AddComponent<ABVSmallProfile>();
            small.Panel = Panel(small, "Panel");
            var badges = new Image[Ranks];
            for (var i = 0; i < Ranks; i++)
            {
                var badge = new GameObject("Rank" + i);
                badge.transform.SetParent(small.Panel.transform);
                badges[i] = badge.AddComponent<Image>();
            }
            small.RankImages = badges;
            OnlineGamesScene.Parts(small, small.Panel.transform);
            Scene.Wire(Scene.Child("Close", small.Panel.transform).AddComponent<Button>(), small.Panel, "SetActive", false);

            new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
            var display = new GameObject("AchievementsDisplay").AddComponent<AchievementsDisplayManager>();
            display.transform.SetParent(profile.transform);
            var icons = new Image[Achievements.Length];
            for (var i = 0; i < icons.Length; i++)
            {
                var icon = new GameObject(Achievements[i]);
                icon.transform.SetParent(display.transform);
                icons[i] = icon.AddComponent<Image>();
            }
            display.Icons = icons;
            var notifications = new GameObject("Notifications").AddComponent<NotificationsManager>();
            notifications.Panel = Panel(notifications, "Notification");
            Scene.Wire(notifications.Panel.AddComponent<Button>(), notifications, "NotificationClicked");
            var text = new GameObject("Text");
            text.transform.SetParent(notifications.Panel.transform);
            notifications.Text = text.AddComponent<Text>();

            new GameObject("OneSignal").AddComponent<OneSignalInit>();

            var report = new GameObject("ReportBug").AddComponent<ReportBugManager>();
            report.Panel = Panel(report, "Panel");
            var description = new GameObject("Description");
            description.transform.SetParent(report.Panel.transform);
            description.AddComponent<InputField>().onValueChanged.AddPersistentListener(report, "DescriptionChanged");
            var send = new GameObject("Send");
            send.transform.SetParent(report.Panel.transform);
            Scene.Wire(send.AddComponent<Button>(), report, "SendClicked");

            UniRate.Instance.RateURL = "https://store.invalid/rate";
        }

        /// <summary>A hidden panel under the manager's object.</summary>
        private static GameObject Panel(Component owner, string name)
        {
            var panel = new GameObject(name);
            panel.transform.SetParent(owner.transform);
            panel.SetActive(false);
            return panel;
        }
    }
}
