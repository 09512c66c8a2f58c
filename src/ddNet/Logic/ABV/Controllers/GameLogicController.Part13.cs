using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// Issue 13: the achievements a game's end reaches.
    /// </summary>
    public partial class GameLogicController
    {
        private const float PeasantScore = 20f;
        private const float FarmerScore = 30f;
        private const float LandOwnerScore = 40f;
        private const float AgricolaScore = 50f;
        private const int WoodCutterWood = 25;
        private const int MasonStone = 15;
        private const int ReedWeaverReed = 6;
        private const int BuilderSpecialBuildings = 3;

        private static readonly ConditionalWeakTable<IABVMessageManager, IABVAchievementsManager> Achievements =
            new ConditionalWeakTable<IABVMessageManager, IABVAchievementsManager>();

        /// <summary>
        /// The achievements of the games whose callbacks go to mm are reported to achievements
        /// (the client registers its own; a message manager without one reports none).
        /// </summary>
        public static void RegisterAchievements(IABVMessageManager mm, IABVAchievementsManager achievements)
        {
            Achievements.AddOrUpdate(mm, achievements);
        }

        /// <summary>
        /// Reports to achievements what each player of the ended game reached in it. Ranked are
        /// the games against a random opponent (GameType.RANDOM).
        /// </summary>
        public static void ReportAchievements(Game game, IABVAchievementsManager achievements)
        {
            if (!game.MetaGameInfos.GameEnded)
            {
                return;
            }
            foreach (var player in game.Players.Values)
            {
                var id = player.Id;
                achievements.UnlockNoob(id);
                if (game.MetaGameInfos.GameType == GameType.RANDOM && game.MetaGameInfos.WinnerId == id)
                {
                    achievements.UnlockELOquent(id);
                }
                if (player.Score >= PeasantScore) achievements.UnlockPeasant(id);
                if (player.Score >= FarmerScore) achievements.UnlockFarmer(id);
                if (player.Score >= LandOwnerScore) achievements.UnlockLandOwner(id);
                if (player.Score >= AgricolaScore) achievements.UnlockAgricola(id);

                var animals = player.Farm.RessourcePool.Animals;
                if (animals[AnimalType.Pig] >= AnimalBonusThresholds[AnimalType.Pig]) achievements.UnlockTruffleFarmer(id);
                if (animals[AnimalType.Horse] >= AnimalBonusThresholds[AnimalType.Horse]) achievements.UnlockHorseTrader(id);
                if (animals[AnimalType.Cow] >= AnimalBonusThresholds[AnimalType.Cow]) achievements.UnlockDairyFarmer(id);
                if (animals[AnimalType.Sheep] >= AnimalBonusThresholds[AnimalType.Sheep]) achievements.UnlockSheepherder(id);

                var collected = player.Collected.RessourceCollected;
                if (collected[RessourceType.Wood] >= WoodCutterWood) achievements.UnlockWoodCutter(id);
                if (collected[RessourceType.Stone] >= MasonStone) achievements.UnlockMason(id);
                if (collected[RessourceType.Reed] >= ReedWeaverReed) achievements.UnlockReedWeaver(id);

                var special = player.Farm.Buildings
                    .Where(kv => kv.Key != BuildingType.EmptyFarm && kv.Key != BuildingType.Wohnhuette
                                 && kv.Key != BuildingType.Stall && kv.Key != BuildingType.Stallung)
                    .Sum(kv => kv.Value.Count);
                if (special >= BuilderSpecialBuildings) achievements.UnlockBuilder(id);
            }
        }

        /// <summary>The game has ended: its achievements go to mm's achievements manager, if any.</summary>
        private static void ReportAchievements(Game game, IABVMessageManager mm)
        {
            IABVAchievementsManager achievements;
            if (mm != null && Achievements.TryGetValue(mm, out achievements))
            {
                ReportAchievements(game, achievements);
            }
        }
    }
}
