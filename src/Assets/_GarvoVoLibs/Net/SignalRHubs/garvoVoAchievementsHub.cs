/*
 * Wraps the server's achievements hub; its one call goes through the shared runner, with that
 * runner's time-outs and retries.
 */
namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using BestHTTP.SignalR.Hubs;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using Promises;

    /// <summary>
    /// The server's achievements hub.
    /// </summary>
    public class garvoVoAchievementsHub : Hub
    {
        public garvoVoAchievementsHub() : base("garvoVoAchievementsHub")
        {
        }

        /// <summary>The signed-in account's achievements.</summary>
        public Promise<AchievementInfoSignal> MyAchievementsForGame(EmptySignal signal)
        {
            // The promise is rejected only once the runner's retries are used up.
            return garvoVoSignalRHubRunner.Run<AchievementInfoSignal>(this, "MyAchievementsForGame", signal);
        }
    }
}
