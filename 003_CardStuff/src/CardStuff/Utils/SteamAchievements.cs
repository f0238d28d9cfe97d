/*
 * Queues Steam achievements derived from the meta save state through the SteamAPI node, whose
 * _Process later sends them to Steam. On Steam builds it always queues OPENED_GAME. It also queues
 * one tower achievement for each hero and tower pair the save records as beaten at difficulty 0.
 * Each call re-queues everything already earned. Any exception is reported through O11YHelper
 * rather than propagated to the caller.
 */
namespace CardStuff.Utils
{
    using Godot;
    using global::System;

    public static class SteamAchievements
    {
        /// <summary>
        /// The member name, via ToString, is used directly as the achievement name.
        /// </summary>
        public enum StaticAchievementName
        {
            OPENED_GAME,
        }

        private static void AddStaticAchievement(SteamAPI steamAPI, StaticAchievementName name)
        {
            steamAPI.AddAchievement(name.ToString());
        }

        /// <summary>
        /// ToUpperInvariant keeps the generated name independent of the current culture's casing
        /// rules.
        /// </summary>
        private static void AddTowerAchievement(SteamAPI steamAPI, string hero, string targetID, int difficulty)
        {
            // e.g. BEAT_TOWER_DARKTOWER_KNIGHT_0
            var achievement = string.Format("BEAT_TOWER_{0}_{1}_{2}",
                targetID.ToUpperInvariant(),
                hero.ToUpperInvariant(),
                difficulty);
            steamAPI.AddAchievement(achievement);
        }

        public static void UpdateSteamAchievements(Node node, Service.MetaSaveStateV10 m)
        {
            try
            {
                var steamAPI = SteamAPI.GetInstance(node);
                // Non-Steam builds return before queueing anything.
                if (!steamAPI.IsSteamBuild())
                {
                    return;
                }

                // static ones
                AddStaticAchievement(steamAPI, StaticAchievementName.OPENED_GAME);

                var heroClasses = new string[]
                {
                    "knight",
                    "rogue",
                    "mage",
                };
                var targetIDs = new string[]
                {
                    "paltryTower",
                    "gatheringTower",
                    "cemeteryTower",
                    "desertTower",
                    "shiftingTower",
                    "darkTower",
                };
                // Checks 3 heroes × 6 towers = 18 pairs, all at difficulty 0 only.
                foreach (var hero in heroClasses)
                {
                    foreach (var targetID in targetIDs)
                    {
                        if (m.IsBeat(hero, targetID, 0))
                            AddTowerAchievement(steamAPI, hero, targetID, 0);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here are reported rather than rethrown, so the caller continues.
                O11YHelper.Notify(node, e);
            }
        }
    }
}
