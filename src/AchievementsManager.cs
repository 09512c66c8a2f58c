/*
 * Achievement names reach UnlockAchievement directly or through the Unlock* methods the game logic
 * calls. There they pass a check that the player is local to a non-local current game and that the
 * name isn't yet unlocked in the cached AchievementInfo, and then wait in a queue.
 * UnlockQueuedAchievements later drains that queue: it marks each name on the display manager and
 * in the cache, can show a notification and can push the name to Steam. The cache is the "abv"
 * entry of TriggeredAchievements, fetched through Net.Achievements by whichever path first needs
 * it. Enqueuing alone changes nothing on screen or on Steam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets._GarvoVoLibs.Net;
using ddNet.BaseLogic.BaseController;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using Promises;
using Steamworks;

using UnityEngine;

/// <summary>
/// Queues achievement unlocks, shows notifications and syncs them to Steam; the unlocked-state
/// cache is loaded from the server once the client is online, else on first use. The rules
/// report the achievements of the games the client's MessageManager runs (IABVAchievementsManager).
/// </summary>
public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>, IClientAchievmentManagerBase,
                                   IABVAchievementsManager
{
    /// <summary>
    /// Names wait here between UnlockAchievement and UnlockQueuedAchievements; UnlockAchievement
    /// checks only the cache, not this queue, so a name can sit here twice and is then marked twice
    /// in one drain.
    /// </summary>
    private readonly Queue<string> achievementsToUnlock = new Queue<string>();

    /// <summary>
    /// Keys are the same achievement names passed to UnlockAchievement, including the spelling
    /// "Horsetrader".
    /// </summary>
    private readonly Dictionary<string, string> AchievementIDToGooglePlayID = new Dictionary<string, string>
                                                                                  {
                                                                                      {"Noob", "<google-play-achievement-id-01>"},
                                                                                      {
                                                                                          "ELOquent",
                                                                                          "<google-play-achievement-id-02>"
                                                                                      },
                                                                                      {
                                                                                          "Peasant",
                                                                                          "<google-play-achievement-id-03>"
                                                                                      },
                                                                                      {"Farmer", "<google-play-achievement-id-04>"},
                                                                                      {
                                                                                          "LandOwner",
                                                                                          "<google-play-achievement-id-05>"
                                                                                      },
                                                                                      {
                                                                                          "Agricola",
                                                                                          "<google-play-achievement-id-06>"
                                                                                      },
                                                                                      {
                                                                                          "TruffleFarmer",
                                                                                          "<google-play-achievement-id-07>"
                                                                                      },
                                                                                      {
                                                                                          "Horsetrader",
                                                                                          "<google-play-achievement-id-08>"
                                                                                      },
                                                                                      {
                                                                                          "DairyFarmer",
                                                                                          "<google-play-achievement-id-09>"
                                                                                      },
                                                                                      {
                                                                                          "Sheepherder",
                                                                                          "<google-play-achievement-id-10>"
                                                                                      },
                                                                                      {
                                                                                          "WoodCutter",
                                                                                          "<google-play-achievement-id-11>"
                                                                                      },
                                                                                      {
                                                                                          "Mason",
                                                                                          "<google-play-achievement-id-12>"
                                                                                      },
                                                                                      {
                                                                                          "ReedWeaver",
                                                                                          "<google-play-achievement-id-13>"
                                                                                      },
                                                                                      {
                                                                                          "Builder",
                                                                                          "<google-play-achievement-id-14>"
                                                                                      },
                                                                                  };

    /// <summary>
    /// Null until the first fetch reply; all reads and writes go through its "abv" entry, which the
    /// fetch callbacks create when it is absent.
    /// </summary>
    private AchievementInfo achievements;

    /// <summary>
    /// Set once and never cleared, so Update starts at most one preload.
    /// </summary>
    private bool preloading;

    private void Start()
    {
        // Hands this manager to the game logic as the achievements receiver for MessageManager's
        // games, so its Unlock* methods are called from there.
        ddNet.Logic.ABV.Controllers.GameLogicController.RegisterAchievements(zfMonoBehaviourSingleton<MessageManager>.Instance, this);
    }

    /// <summary>
    /// Loads the cache as soon as the client is online, so that a game's end is compared with the
    /// achievements held before it (the server counts them in when the game ends), and shows the
    /// held ones as unlocked.
    /// </summary>
    private void Update()
    {
        // Waits until the service manager exists and reports being online, then starts the single
        // preload.
        if (achievements == null && !preloading && SRManager.Instance != null && SRManager.Instance.IsOnline)
        {
            preloading = true;
            // Guid.Empty with checkgame false skips the player checks, so the promise resolves
            // true once the cache is there; every name the cache holds as unlocked is then queued
            // and drained without notifications but with sending to Steam.
            CheckIfUserIsLocalAndActive(Guid.Empty, false).Done(loaded => UnlockAllAchievementsOnline(
                achievements.TriggeredAchievements["abv"].Where(held => held.Value.Unlocked).Select(held => held.Key).ToList()));
        }
    }


    /// <summary>
    /// Enqueues all given names, then drains the whole queue at once, including any names queued
    /// earlier, with notifications off and sending on.
    /// </summary>
    public void UnlockAllAchievementsOnline(List<string> achievements)
    {
        foreach (var achievement in achievements)
        {
            achievementsToUnlock.Enqueue(achievement);
        }
        UnlockQueuedAchievements(false, true);
    }

    /// <summary>
    /// Resolves false, with no fetch, for a local current game or for a player who isn't in it or
    /// isn't local; otherwise it resolves true at once when the cache exists, or after the fetch
    /// reply fills it. With checkgame false only the cache part runs.
    /// </summary>
    private Promise<bool> CheckIfUserIsLocalAndActive(Guid userid, bool checkgame)
    {
        var def = new Deferred<bool>();

        if (checkgame)
        {
            var gamedata = GameHolder.Instance.GetCurrentGameData();

            // Local games never unlock achievements, whatever the player.
            if (gamedata.IsLocal)
            {
                def.Resolve(false);
                return def.Promise();
            }

            // Players is indexed with the user id; a null entry counts as not local.
            var player = gamedata.Data.Players[userid];

            if (player == null || !gamedata.LocalPlayers.Contains(player.Id))
            {
                def.Resolve(false);
                return def.Promise();
            }
        }

        if (achievements == null)
        {
            Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal =>
                                                                               {
                                                                                   // Of fetches started before the first reply, the first reply
                                                                                   // makes the cache; later ones keep it and the unlocks marked since.
                                                                                   achievements = achievements ??
                                                                                       signal.AchievementInfo;
                                                                                   // Creating the empty "abv" entry lets every later
                                                                                   // reader index it without checking.
                                                                                   if (!achievements.
                                                                                        TriggeredAchievements.
                                                                                        ContainsKey("abv"))
                                                                                   {
                                                                                       achievements.
                                                                                           TriggeredAchievements
                                                                                           ["abv"] =
                                                                                           new Dictionary
                                                                                               <string,
                                                                                               AchievementTuple>();
                                                                                   }
                                                                                   def.Resolve(true);
                                                                               });
        }
        else
        {
            def.Resolve(true);
        }

        return def.Promise();
    }

    /// <summary>
    /// Queues name only when the check resolves true and the cache doesn't already hold it as
    /// unlocked; nothing is shown or sent until UnlockQueuedAchievements runs.
    /// </summary>
    public void UnlockAchievement(Guid userid, string name, bool checkgame)
    {
        CheckIfUserIsLocalAndActive(userid, checkgame).Done(canunlock =>
        {
            if (!canunlock ||
                (achievements.TriggeredAchievements["abv"].ContainsKey(name) &&
                 achievements.TriggeredAchievements["abv"][name].Unlocked))
            {
                return;
            }

            achievementsToUnlock.Enqueue(name);
        });
    }

    public void UnlockQueuedAchievements(bool shownotification, bool sendtoservice)
    {
        // An empty queue returns before any fetch is made.
        if (achievementsToUnlock.Count == 0)
        {
            return;
        }

        // Drains the whole queue, including names queued while a fetch was pending.
        Action handlequeue = () =>
                                 {
                                     var hasSteam = false;
                                     while (achievementsToUnlock.Count > 0)
                                     {
                                         // Copied for each name, so suppressing one notification
                                         // doesn't suppress the next.
                                         var showNotification = shownotification;
                                         var name = achievementsToUnlock.Dequeue();
                                         // When the display manager's AchievementSet returns true
                                         // for the name, no notification is shown for it; the icon
                                         // is still set.
                                         if (
                                             zfMonoBehaviourSingleton<AchievementsDisplayManager>.Instance.
                                                 AchievementSet(name))
                                         {
                                             showNotification = false;
                                         }

                                         zfMonoBehaviourSingleton<AchievementsDisplayManager>.Instance.
                                             SetAchievementIcon(true, name);

                                         // Puts a space before each capital that starts a new word
                                         // inside the name, giving the localization key:
                                         // "TruffleFarmer" becomes "Truffle Farmer", "WoodCutter"
                                         // becomes "Wood Cutter", and a name with one capital such
                                         // as "Noob" is unchanged.
                                         var namestring = Regex.Replace(name, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1");

                                         if (showNotification)
                                         {
                                             zfMonoBehaviourSingleton<NotificationsManager>.Instance.
                                                 NewNotification(
                                                     string.Format(ScriptLocalization.Get("NotificationAchievement"),
                                                                   ScriptLocalization.Get(namestring)), null);
                                         }

                                         // Marking the cache entry unlocked makes later
                                         // UnlockAchievement calls for this name return without
                                         // queuing it.
                                         if (!achievements.TriggeredAchievements["abv"].ContainsKey(name))
                                         {
                                             achievements.TriggeredAchievements["abv"][name] =
                                                 new AchievementTuple();
                                         }

                                         achievements.TriggeredAchievements["abv"][name].Unlocked = true;

                                         // Steam gets the name only when sending is asked for, the
                                         // name isn't "Accounting", the identity manager hasn't
                                         // disabled Steam and Steam is initialized.
                                         if (sendtoservice && name != "Accounting" && !ddNetIdentityManager.Instance.DisableSteam && SteamManager.Initialized)
                                         {
                                             hasSteam = true;
                                             SteamStatsAndAchievements.Instance.UnlockAchievement(name);
                                         }

                                         // Once one name has been sent, hasSteam stays true for
                                         // the rest of the drain, so StoreStats runs after that
                                         // name and after each later one; two sent names give two
                                         // calls.
                                         if (hasSteam)
                                         {
                                             SteamUserStats.StoreStats();
                                         }
                                     }
                                 };

        // Here the reply is assigned outright, replacing any cache another fetch set in the
        // meantime, before the queue is drained.
        if (achievements == null)
        {
            Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal =>
                                                                               {
                                                                                   achievements =
                                                                                       signal.AchievementInfo;
                                                                                   if (!achievements.
                                                                                        TriggeredAchievements.
                                                                                        ContainsKey("abv"))
                                                                                   {
                                                                                       achievements.
                                                                                           TriggeredAchievements
                                                                                           ["abv"] =
                                                                                           new Dictionary
                                                                                               <string,
                                                                                               AchievementTuple>();
                                                                                   }
                                                                                   handlequeue();
                                                                               });
        }
        else
        {
            handlequeue();
        }
    }

    /// <summary>
    /// Each Unlock* method passes checkgame true, so it counts only for a local player of the
    /// current non-local game.
    /// </summary>
    public void UnlockNoob(Guid userid)
    {
        UnlockAchievement(userid, "Noob", true);
    }

    public void UnlockELOquent(Guid userid)
    {
        UnlockAchievement(userid, "ELOquent", true);
    }

    public void UnlockPeasant(Guid userid)
    {
        UnlockAchievement(userid, "Peasant", true);
    }

    public void UnlockFarmer(Guid userid)
    {
        UnlockAchievement(userid, "Farmer", true);
    }

    public void UnlockLandOwner(Guid userid)
    {
        UnlockAchievement(userid, "LandOwner", true);
    }

    public void UnlockAgricola(Guid userid)
    {
        UnlockAchievement(userid, "Agricola", true);
    }

    public void UnlockTruffleFarmer(Guid userid)
    {
        UnlockAchievement(userid, "TruffleFarmer", true);
    }

    /// <summary>
    /// The stored name is spelled "Horsetrader", unlike this method's name.
    /// </summary>
    public void UnlockHorseTrader(Guid userid)
    {
        UnlockAchievement(userid, "Horsetrader", true);
    }

    public void UnlockDairyFarmer(Guid userid)
    {
        UnlockAchievement(userid, "DairyFarmer", true);
    }

    public void UnlockSheepherder(Guid userid)
    {
        UnlockAchievement(userid, "Sheepherder", true);
    }

    public void UnlockWoodCutter(Guid userid)
    {
        UnlockAchievement(userid, "WoodCutter", true);
    }

    public void UnlockMason(Guid userid)
    {
        UnlockAchievement(userid, "Mason", true);
    }

    public void UnlockReedWeaver(Guid userid)
    {
        UnlockAchievement(userid, "ReedWeaver", true);
    }

    public void UnlockBuilder(Guid userid)
    {
        UnlockAchievement(userid, "Builder", true);
    }
}
