using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using Entitas;
using Godot;

namespace CardStuff.Utils
{
	/// <summary>
	///		Modifies the game based on the difficulty selection. Some things are applied in
	///		the meta progression, but the rest is applied here.	
	/// </summary>
	public static class DifficultyUtils
	{
		/// <summary>
		/// Index is difficulty + BaseDifficultyIndex, so entry 0 is difficulty -1 (custom) and
		/// entry 1 is difficulty 0. The "// n" tags count from base, so tag n is checked in code as
		/// difficulty &gt;= n-1.
		/// </summary>
		private static readonly string[] DifficultyExplanations = {
			"custom difficulty",
			"base difficulty",
			"start with 6 HP missing", // 2
			"auto-equip starter weapon has -1 use", // 3
			"regular Monsters have +1 attack", // 4
			"backtracking is more punishing", // 5
			"higher NPC vendor prices", // 6
			"Monsters heal 3 on room exit", // 7
			"Boss is stronger", // 8
			"1 more Monster on each floor", // 9
			"start with a Futility in the deck", // 10
		};
		
		private static readonly int BaseDifficultyIndex = 1; // Array Index based on the array above
		/// <summary>
		/// 11 entries - 1 - 1 gives a highest difficulty of 9.
		/// </summary>
		private static int MaxDifficulty = DifficultyExplanations.Length - 1 - BaseDifficultyIndex;
		public static int MinDifficulty = -BaseDifficultyIndex;
		
		public static string GetDifficultyExplanation(int difficulty, string lang)
		{
			return TranslationServer.Translate(DifficultyExplanations[difficulty + BaseDifficultyIndex]);
		}
		
		/// <returns>true if this difficulty is unlocked</returns>
		public static bool IsUnlocked(MetaSaveStateV10 m, string heroClass, string targetID, int targetDifficulty)
		{
			// Difficulty 0 and below are always open. Each higher level needs the level one below
			// beaten for this hero and target.
			if (targetDifficulty <= 0) return true;
			if (targetDifficulty > MaxUnlockableDifficulty(targetID)) return false;
			return m.IsBeat(heroClass, targetID, targetDifficulty - 1);
		}

		/// <returns>true if the target is killed on any difficulty</returns>
		public static bool IsTargetBeatOnAnyDifficulty(MetaSaveStateV10 m, string heroClass, string targetID)
		{
			for (var i = MinDifficulty; i <= MaxUnlockableDifficulty(targetID); i++)
			{
				if (m.IsBeat(heroClass, targetID, i)) return true;
			}

			return false;
		}
		
		public static int MaxUnlockedDifficulty(MetaSaveStateV10 m, string heroClass, string targetID)
		{
			int i;
			// Returns the first level not yet beaten, capped at the target's unlockable maximum.
			// Example: levels 0 to 2 beaten, level 3 not, returns 3.
			for (i = 0; i < MaxUnlockableDifficulty(targetID); i++)
			{
				if (!m.IsBeat(heroClass, targetID, i)) return i;
			}
			return i;
		}

		/// <returns>the highest difficulty this particular boss can be unlocked</returns>
		public static int MaxUnlockableDifficulty(string targetID)
		{
			if (targetID == "paltryTower") return 0;
			return MaxDifficulty;
		}
		
		/// 2: Start with 6 less health
		public static (int maxHP, int startingHP) GetStartingHP(int baseMaxHP, int difficulty, RunAccessibilityOptions ao)
		{
			ao ??= RunAccessibilityOptions.Default;
			// Difficulty 2+ keeps max HP but starts 6 short. Below that, each MoreHeroHealth step
			// adds 6 to both max and starting HP.
			if (difficulty >= 1) return (baseMaxHP, baseMaxHP - 6);
			return (baseMaxHP + ao.MoreHeroHealth * 6, baseMaxHP + ao.MoreHeroHealth * 6);
		}
		
		/// 4: Monsters have +1 attack. This is applied to monsters in the deck only, so will not apply to things like cursed chest.
		public static int GetMonsterAttackModifier(int @base, IGameOrSimContext context)
		{
			if (@base == 0) return 0;
			// On difficulty 4+, regular monsters attack 1 higher (while tutorial monsters are not affected).
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// The check is against difficulty 3, matching tag 4. The accessibility reduction never
			// takes attack below 1, but a base of 0 stays 0.
			if (difficulty >= 3)
			{
				return @base + 1;
			}

			return Mathf.Max(1, @base - ao.LessRegularMonsterAttack);
		}

		public static int GetMonsterHealthModifier(int @base, IGameOrSimContext context)
		{
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// Each LessRegularMonsterHealth step removes 3 HP, never below 1.
			return Mathf.Max(1,@base - ao.LessRegularMonsterHealth * 3);
		}

		/// 9: 1 more Monster on each floor, applied at the creation of normal deck (not even superboss is affected)
		///		unless less monsters is active
		public static CardDataID[] ModifyMonsterDeck(CardDataID[] @base, int difficulty, RunAccessibilityOptions ao)
		{
			ao ??= RunAccessibilityOptions.Default;
			// The reduction takes priority over the extra monster, so both are never applied
			// together. The most frequent card, ties broken by higher BaseID, loses up to
			// LessMonstersInDeck copies.
			if (ao.LessMonstersInDeck > 0)
			{
				var mostCommon = @base.GroupBy(i => i)
					.OrderByDescending(grp => grp.Count())
					.ThenByDescending(grp => grp.Key.BaseID)
					.Select(grp => grp.Key)
					.FirstOrDefault();

				// A default result means the deck was empty, so it is returned unchanged.
				if (mostCommon != default)
				{
					return @base.WithoutFirst(p => p.BaseID == mostCommon.BaseID, ao.LessMonstersInDeck).ToArray();
				}
			}
			else if (difficulty >= 8)
			{
				var second = @base.GroupBy(i => i)
					.OrderByDescending(grp => grp.Count())
					.ThenByDescending(grp => grp.Key.BaseID)
					.Select(grp => grp.Key)
					.FirstOrDefault();

				if (second != default)
				{
					// Adds one more copy of the most frequent monster, ties broken by higher
					// BaseID.
					return @base.Append(second).ToArray();
				}
			}

			return @base;
		}
		
		/// 10: Start with a Futility in the deck
		public static System.Collections.Generic.IEnumerable<CardDataID> ModifyStartingDeck(System.Collections.Generic.IEnumerable<CardDataID> @base, int difficulty)
		{
			if (difficulty >= 9)
			{
				return @base.Append(new CardDataID("futility"));
			}
			return @base;
		}

		/// 6: NPC Vendors have 20% more expensive prices
		public static int GetNPCVendorPriceModifier(int @base, IGameOrSimContext context)
		{
			// On difficulty 6+, NPC vendors have higher prices.
			return context?.RunDifficulty >= 5 ? Mathf.RoundToInt(@base * 1.2f) : @base;
		}

		/// 7: Monsters heal 3 HP on room exit.
		public static int GetMonsterHealAtRoomExit(IGameOrSimContext context)
		{
			// On difficulty 7+, monsters heal 3 HP on room exit.
			return context?.RunDifficulty >= 6 ? 3 : 0;
		}

		// 3: Auto-equip Starter Weapon has 1 fewer use
		public static int GetStartingAutoEquipWeaponReuseModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// On difficulty 3+, auto-equip starter weapon has 1 less uses in the deck.
			if (difficulty >= 2) return @base - 1;
			// Accessibility steps 0 to 3 and above add 0, 1, 3 and 5 uses. They only apply when
			// difficulty is below 2.
			var easingExtraUses = ao.MoreAutoEquipStarterWeaponUses switch
			{
				0 => 0,
				1 => 1,
				2 => 3,
				_ => 5
			};
			return @base + easingExtraUses;
		}

		// 5: Backtrack & Blink is more punishing (deal 20 instead of 10 gold damage, -1 hp, require 1 more 
		//		(each card of) keys to activate)
		public static int GetBacktrackHPLossModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// The floor of 1 keeps a backtrack from ever costing less than 1 HP, whatever the
			// accessibility level.
			return difficulty >= 4 ? @base + 1 : Mathf.Max(1,@base - ao.LessPunishingBacktracking * 2);
		}
		public static int GetBacktrackHPReductionModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			return difficulty >= 4 ? @base + 1 : Mathf.Max(1,@base - ao.LessPunishingBacktracking * 2);
		}
		public static int GetBacktrackGoldLossModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// Each accessibility step removes 20 gold, never below 2. Example: base 10 at level 1
			// gives 2.
			return difficulty >= 4 ? @base + 10 : Mathf.Max(2,@base - ao.LessPunishingBacktracking * 20);
		}
		public static int GetBacktrackKeyLossModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			return difficulty >= 4 ? @base + 1 : Mathf.Max(1,@base - ao.LessPunishingBacktracking);
		}
		
		/// 5: Fatigue is more punishing (apply 1 more)
		public static int GetFatigueUpgradeModifier(int @base, IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			var ao = context?.RunAccessibilityOptions ?? RunAccessibilityOptions.Default;
			// The floor here is 0, so accessibility can remove fatigue entirely.
			return difficulty >= 4 ? @base + 1 : Mathf.Max(0, @base - ao.LessPunishingBacktracking);
		}

		/// 8: Boss has strength buff once it emerges
		public static int GetBossStrengthIncrease(IGameOrSimContext context)
		{
			var difficulty = context?.RunDifficulty ?? 0;
			return difficulty >= 7 ? 1 : 0;
		}
	}
}
