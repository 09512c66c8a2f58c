/*
 * Exposes static, settable references to the shared hubs so other code can reach them directly.
 * SRManager's Awake fills Social, Achievements, MatchMaking and IAP, SetConnection fills GameBase,
 * and SessionId is read live from SRManager.
 */
namespace Assets._GarvoVoLibs.Net
{
    using System;

    using Assets._GarvoVoLibs.Net.SignalRHubs;

    public class Net
    {
        public static garvoVoMatchMakingHub MatchMaking { get; set; }

        public static garvoVoSocialHub Social { get; set; }

        public static garvoVoAchievementsHub Achievements { get; set; }

        public static IGameHubBase GameBase { get; set; }

        public static garvoVoIAPHub IAP { get; set; }

        public static Guid SessionId { get { return SRManager._.SessionID; } }
    }
}
