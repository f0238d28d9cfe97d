/*
 * Maps a run's difficulty level and accessibility options onto game numbers such as hero HP,
 * monster stats, deck contents, prices and backtracking penalties. Levels run from -1 (custom)
 * through 0 (base) to 9, and each level n switches on its own entry in the explanation table and
 * every effect with a lower threshold, since each rule tests difficulty >= n. Accessibility
 * options only soften values in the branch where that difficulty threshold is not reached.
 * Context-based methods treat a null context as difficulty 0 with default accessibility options.
 */
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using Godot;
using System;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Base.Card;

namespace CardStuff.Utils
{
    public static class DifficultyUtils
    {
        /// <summary>
        /// Entry n + 1 describes difficulty n; e.g. difficulty 3 reads entry 4, the +1 attack rule
        /// applied by GetMonsterAttackModifier at difficulty &gt;= 3.
        /// </summary>
        private static readonly string[] DifficultyExplanations = new[]
        {
            "custom difficulty",
            "base difficulty",
            "start with 6 HP missing",
            "auto-equip starter weapon has -1 use",
            "regular Monsters have +1 attack",
			"backtracking is more punishing",
			"higher NPC vendor prices",
			"Monsters heal 3 on room exit",
			"Boss is stronger",
            "1 more Monster on each floor",
            "start with a Futility in the deck",
        };
        private static readonly int BaseDifficultyIndex = 1;
        /// <summary>
        /// With 11 entries this is 11 - 1 - 1 = 9.
        /// </summary>
        private static int MaxDifficulty = DifficultyExplanations.Length - 1 - BaseDifficultyIndex;
        public static int MinDifficulty = -BaseDifficultyIndex;

        public static string GetDifficultyExplanation(int difficulty, string lang) 
        {
            return TranslationServer.Translate(DifficultyExplanations[difficulty + BaseDifficultyIndex]);
        }

        public static bool IsUnlocked(MetaSaveStateV10 m, string heroClass, string targetID, int targetDifficulty)
        {
            // Custom and base difficulty are open from the start; higher levels need the level
            // below beaten.
            if (targetDifficulty <= 0)
            {
                return true;
            }
            else if (targetDifficulty > MaxUnlockableDifficulty(targetID))
            {
                return false;
            }
            else
            {
                return m.IsBeat(heroClass, targetID, targetDifficulty - 1);
            }
        }

        public static bool IsTargetBeatOnAnyDifficulty(MetaSaveStateV10 m, string heroClass, string targetID)
        {
            // Checks every level from -1 up to the target's cap, so for a target capped at 0 only
            // -1 and 0 are checked.
            for (int i = MinDifficulty; i <= MaxUnlockableDifficulty(targetID); i++)
            {
                if (m.IsBeat(heroClass, targetID, i))
                {
                    return true;
                }
            }
            
            return false;
        }

        internal static int MaxUnlockedDifficulty(MetaSaveStateV10 m, string heroClass, string targetID)
        {
			// Returns the lowest level from 0 not yet beaten; e.g. beaten at 0 and 1 but not 2
			// gives 2, and all levels below the cap beaten gives the cap.
			for (int i = 0; i < MaxUnlockableDifficulty(targetID); i++)
			{
				if (!m.IsBeat(heroClass, targetID, i))
				{
					return i;
				}
			}

            return MaxUnlockableDifficulty(targetID);
		}

        internal static int MaxUnlockableDifficulty(string targetID)
        {
            // This target has a cap of 0, so no level above base can be unlocked for it.
            if (targetID == "paltryTower")
            {
                return 0;
            }

            return MaxDifficulty;
        }

        public static (int MaxHP, int CurrentHP) GetStartingHP(int baseMaxHP, int difficulty, RunAccessibilityOptions ao)
        {
            ao ??= RunAccessibilityOptions.Default;

			// From difficulty 1 the hero starts 6 below max HP and MoreHeroHealth is not applied.
			if (difficulty >= 1)
            {
                var maxHP = baseMaxHP;
                var currentHP = baseMaxHP - 6;
                return (maxHP, currentHP);
            }
            else 
            {
                // Each MoreHeroHealth level adds 6 to both values; base 30 at level 2 gives 42/42.
                var maxHP = baseMaxHP + ao.MoreHeroHealth * 6;
				var currentHP = baseMaxHP + ao.MoreHeroHealth * 6;
				return (maxHP, currentHP);
            }
		}

        public static int GetMonsterAttackModifier(int @base, IGameOrSimContext context) 
        {
            // Returning early keeps zero-attack monsters at 0 even when difficulty would add 1.
            if (@base == 0)
			{
				return 0;
			}

			var difficulty = context?.RunDifficulty ?? 0;
            var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 3)
            {
                return @base + 1;
            }
            else
            {
                // The floor of 1 keeps attacking monsters from dropping to 0; base 2 with
                // reduction 3 gives 1.
                return Math.Max(1, @base - ao.LessRegularMonsterAttack);
            }
        }

		public static int GetMonsterHealthModifier(int @base, IGameOrSimContext context)
		{
            var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// Each accessibility level removes 3 health, floored at 1; difficulty does not change
			// health.
			return Math.Max(1, @base - ao.LessRegularMonsterHealth * 3);
		}

		public static CardDataID[] ModifyMonsterDeck(CardDataID[] @base, int difficulty, RunAccessibilityOptions ao)
		{
			ao ??= RunAccessibilityOptions.Default;

			if (ao.LessMonstersInDeck > 0)
			{
                // Picks the most frequent card ID, with ties going to the larger BaseID; an empty
                // deck yields default, which leaves the deck unchanged.
                var mostCommon = @base.GroupBy(i => i).OrderByDescending(grp => grp.Count()).ThenByDescending(grp => grp.Key.BaseID).Select(grp => grp.Key).FirstOrDefault();
                if (mostCommon != default)
                {
					// The accessibility reduction is checked first, so it overrides the extra
					// monster added at difficulty 8 and above.
					return @base.WithoutFirst(p => p.BaseID == mostCommon.BaseID, ao.LessMonstersInDeck).ToArray();
				}
			}
            else if (difficulty >= 8)
            {
                var mostCommon = @base.GroupBy(i => i).OrderByDescending(grp => grp.Count()).ThenByDescending(grp => grp.Key.BaseID).Select(grp => grp.Key).FirstOrDefault();
                if (mostCommon != default)
                {
					return @base.Append(mostCommon).ToArray();
				}
			}

			return @base;
		}

        public static IEnumerable<CardDataID> ModifyStartingDeck(IEnumerable<CardDataID> @base, int difficulty)
        {
            if (difficulty >= 9)
            {
                return @base.Append(new CardDataID("futility"));
            }

            return @base;
        }

        public static int GetNPCVendorPriceModifier(int @base, IGameOrSimContext context)
        {
            var difficulty = context?.RunDifficulty ?? 0;
            if (difficulty >= 5)
            {
                // A 20% markup rounded to nearest; 25 becomes 30 and 12 becomes 14.
                return Mathf.RoundToInt(@base * 1.2f);
            }

            return @base;
        }

        public static int GetMonsterHealAtRoomExit(IGameOrSimContext context)
        {
            var difficulty = context?.RunDifficulty ?? 0;
            if (difficulty >= 6)
            {
                return 3;
            }

            return 0;
        }

        internal static int GetStartingAutoEquipWeaponReuseModifier(int @base, IGameOrSimContext context)
        {
            var difficulty = context?.RunDifficulty ?? 0;
            var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

            if (difficulty >= 2)
            {
                return @base - 1;
            }
            else
            {
				// Levels 0 to 3 add 0, 1, 3 and 5 uses; any other value also adds 5.
				var modifier = ao.MoreAutoEquipStarterWeaponUses switch
				{
					0 => 0,
					1 => 1,
					2 => 3,
					3 => 5,
					_ => 5,
				};
                return @base + modifier;
            }
        }

		internal static int GetBacktrackHPLossModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 4)
			{
				return @base + 1;
			}
			else
			{
				// Each level cuts 2, floored at 1; base 3 at level 1 gives 1.
				return Math.Max(1, @base - ao.LessPunishingBacktracking * 2);
			}
		}

		internal static int GetBacktrackHPReductionModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 4)
			{
				return @base + 1;
			}
			else
			{
				return Math.Max(1, @base - ao.LessPunishingBacktracking * 2);
			}
		}

        internal static int GetBacktrackGoldLossModifier(int @base, IGameOrSimContext context)
        {
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 4)
			{
				return @base + 10;
			}
			else
			{
				// Each level cuts 20 gold, floored at 2; base 30 at level 1 gives 10, at level 2
				// gives 2.
				return Math.Max(2, @base - ao.LessPunishingBacktracking * 20);
			}
		}

		internal static int GetBacktrackKeyLossModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 4)
			{
				return @base + 1;
			}
			else
			{
				return Math.Max(1, @base - ao.LessPunishingBacktracking);
			}
		}

        internal static int GetFatigueUpgradeModifier(int @base, IGameOrSimContext context)
        {
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;

			if (difficulty >= 4)
			{
				return @base + 1;
			}
			else
			{
				// The floor here is 0, unlike the other backtracking modifiers.
				return Math.Max(0, @base - ao.LessPunishingBacktracking);
			}
		}

        internal static int GetBossStrengthIncrease(IGameOrSimContext context)
        {
            var difficulty = context?.RunDifficulty ?? 0;
            // Bosses gain 1 strength from difficulty 7 and above.
            if (difficulty >= 7)
            {
                return 1;
            }

            return 0;
        }
    }
}
