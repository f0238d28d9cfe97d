/*
 * Turns a hero's XP into levels and maps levels to card unlocks. Each level costs more XP (3, 5,
 * 7, then 10 per level), and the card at index i of a class's unlock list is locked until level
 * i+1. The locked-card helpers compare two saves to find cards that became available between them.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using CardStuff.Service;

namespace CardStuff.Utils
{
    public static class HeroXPUtils
    {
        /// <summary>
        /// XP needed to get from the given level to the next; every level from 3 up costs 10.
        /// </summary>
        private static int ThresholdForLevel(int level)
        {
            return level switch
            {
                0 => 3,
                1 => 5,
                2 => 7,
                _ => 10
            };
        }

        /// <summary>
        /// Subtracts thresholds level by level and returns (level, XP needed for the next level, XP
        /// into the current level). For 9 XP: 9-3 leaves 6 at level 1, 6-5 leaves 1 at level 2, and
        /// 1 is below 7, giving (2, 7, 1). Negative XP returns level 0 with that negative
        /// remainder.
        /// </summary>
        public static (int, int, int) GetXPLevelThresholdAndReminder(int curXP)
        {
            var curLevel = 0;
            var curRemaining = curXP;
            while (true)
            {
                var thresholdForLevel = ThresholdForLevel(curLevel);
                if (curRemaining < thresholdForLevel)
                {
                    return (curLevel, thresholdForLevel, curRemaining);
                }

                curRemaining -= thresholdForLevel;
                curLevel++;
            }
        }

        /// <summary>
        /// Sums the thresholds for one level per unlock card; six unlocks give 3+5+7+10+10+10 = 45.
        /// Unknown classes return 0.
        /// </summary>
        public static int GetXPLevelThresholdForAllUnlocks(string heroClass)
        {
            return cardUnlocks.TryGetValue(heroClass, out var unlocks)
                ? unlocks.Select((c, i) => ThresholdForLevel(i)).Sum()
                : 0;
        }

        /// <summary>
        /// Level n unlocks the first n cards, so the rest of the list is returned; unknown classes
        /// yield an empty array.
        /// </summary>
        public static CardDataID[] CurrentlyLockedCardsForHero(string heroClass, int curXP)
        {
            if (cardUnlocks.TryGetValue(heroClass, out var unlocks))
            {
                var level = GetXPLevelThresholdAndReminder(curXP).Item1;
                // Returns empty when the level exceeds the unlock count; Skip would also return
                // empty for such levels.
                if (level > unlocks.Length)
                    return new CardDataID[0];
                return unlocks.Skip(level).ToArray();
            }

            return new CardDataID[0];
        }

        /// <summary>
        /// Cards locked under the old save but not under the new one are the newly unlocked ones.
        /// </summary>
        public static CardDataID[] GetNewlyUnlockedCardsForHero(string heroClass, MetaSaveStateV10 oldMeta,
            MetaSaveStateV10 newMeta)
        {
            return CurrentlyLockedCardsForHero(heroClass, oldMeta.GetHeroXPLevel(heroClass))
                .Except(CurrentlyLockedCardsForHero(heroClass, newMeta.GetHeroXPLevel(heroClass))).Distinct()
                .ToArray();
        }
        
        /// <summary>
        /// List order defines the unlock order, one card per level; the dictionary is public and
        /// static, so edits affect every lookup.
        /// </summary>
        public static IDictionary<string, CardDataID[]> cardUnlocks = new Dictionary<string, CardDataID[]>
        {
            {
                "knight", new[]
                {
                    new CardDataID("majesticArmor"),
                    new CardDataID("hammerAndAnvil"),
                    new CardDataID("atonement"),
                    new CardDataID("blessedHammer"),
                    new CardDataID("samsonsSword"),
                    new CardDataID("knightsHeirloom"),
                }
            },
            {
                "rogue", new[]
                {
                    new CardDataID("fencingRapier"),
                    new CardDataID("nightmareBlade"),
                    new CardDataID("vicariousShame"),
                    new CardDataID("weirdRod"),
                    new CardDataID("breakMorale"),
                    new CardDataID("roguesHeirloom"),
                }
            },
            {
                "mage", new[]
                {
                    new CardDataID("taxCollectorsBoots"),
                    new CardDataID("rearrangement"),
                    new CardDataID("focusStaff"),
                    new CardDataID("doublecast"),
                    new CardDataID("triboelectricity"),
                    new CardDataID("magesHeirloom"),

                }
            },

        };
    }
}
