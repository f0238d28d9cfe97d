/*
 * Holds a fixed table that maps monster base IDs to mastery thresholds, and derives progress
 * figures from a meta save. GetAllMonsters lists the table keys as card IDs.
 * GetMonsterMasteryLevel looks one up and returns -1 when it is absent. The two percentage methods
 * count the table entries whose saved card level for a hero class passes a test, then divide by
 * the table size.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using CardStuff.Card;
using CardStuff.Service;

namespace CardStuff.Utils
{
	public static class MonsterMasteryUtils
	{
		private static IDictionary<string, int> monsters = new Dictionary<string, int>()
		{
			{ "skeleton", 60 },
			{ "skelegnon", 0 },
			{ "lackey", 10 },
			{ "sentry", 30 },
			{ "mercenary", 60 },
			{ "zombie", 60 },
			{ "packRat", 90 },
			{ "brute", 40 },
			{ "orc", 60 },
			{ "armoredOrc", 40 },
			{ "bandit", 50 },
			{ "medusa", 50 },
			{ "mimic", 10 },
			{ "ghoul", 40 },
			{ "shaman", 40 },
			{ "archer", 60 },
			{ "pitati", 60 },
			{ "ranger", 60 },
			{ "stalker", 40 },
			{ "wizard", 40 },
			{ "hekaPriest", 50 },
			{ "ratConjurer", 50 },
			{ "mummy", 60 },
			{ "medjay", 60 },
			{ "guardian", 50 },
			{ "kidnapper", -1 },
			{ "protector", 60 },
			{ "zealot", 50 },
			{ "trenchRat", 60 },
			{ "voidPriest", 50 },
			{ "banshee", 30 },
			{ "styx", 30 },
			{ "orok", 30 },
			{ "rahotep", 30 },
			{ "coelescus", 30 },
			{ "avoozlA", 10 },
			{ "avoozlB", 10 },
			{ "avoozlC", 10 },
		};

		/// <summary>
		/// Yields the keys in the dictionary's enumeration order, with a default quality.
		/// </summary>
		internal static IEnumerable<CardDataID> GetAllMonsters()
		{
			foreach (var monsterBaseID in monsters.Keys)
			{
				yield return new CardDataID(monsterBaseID);
			}
			
			
		}
		
		public static int GetMonsterMasteryLevel(CardDataID monster)
		{
			if (monsters.TryGetValue(monster.BaseID, out var level))
				return level;
			
			return -1;
		}
		
		public static float GetPercentageOfSeenMonsters(MetaSaveStateV10 m, string heroClass)
		{
			try
			{
				int monsterCount = monsters.Count;

				// The cast applies to the count before the division, so this is float division. A
				// monster counts as seen when its saved level is above -1; for example, 19 of the
				// 38 entries gives 0.5.
				return (float)monsters.Where(kv =>
				{
					var id = new CardDataID(kv.Key);

					return m.GetCardLevel(id, heroClass) > -1;
				}).Count() / monsterCount;
			}
			catch
			{
				// Any exception from the save lookup makes the whole figure 0.
				return 0f; 
			}
		}

		public static float GetPercentageOfMasteredMonsters(MetaSaveStateV10 m, string heroClass)
		{
			try
			{
				int monsterCount = monsters.Count;

				return (float)monsters.Where(kv =>
				{
					var id = new CardDataID(kv.Key);

					// Mastered when the saved level minus one reaches the threshold. A threshold
					// of 60 needs level 61, skelegnon's 0 needs level 1, and kidnapper's -1 is met
					// by any level of 0 or more.
					return m.GetCardLevel(id, heroClass) - 1 >= GetMonsterMasteryLevel(id);
				}).Count() / monsterCount;
			}
			catch
			{
				return 0f;
			}
		}
	}
}
