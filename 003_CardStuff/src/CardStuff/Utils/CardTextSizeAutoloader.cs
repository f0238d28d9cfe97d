/*
 * Memoizes integer text-size results for card names and descriptions in two static dictionaries
 * shared by every instance of the node. Each lookup key is a string built from the text, the box
 * size truncated to whole units, the crisp scale and, for descriptions, the large flag. A Get call
 * reports a hit through its return value and out parameter; on a miss the caller computes the size
 * itself and can store it with the matching Set call under the same inputs.
 */
using Godot;
using System.Collections.Generic;

namespace CardStuff.Utils
{
	public class CardTextSizeAutoloader : Node
	{
		public static readonly IDictionary<string, int> nameSizeCache = new Dictionary<string, int>();
		public static readonly IDictionary<string, int> descriptionSizeCache = new Dictionary<string, int>();

		private static string CalculateNameHash(string text, Vector2 size, int crispScale)
		{
			// Both size components are cast to int, so boxes of 100.2 and 100.7 wide map to the
			// same key and share a cached value.
			return $"{text}_{(int)size.x}_{(int)size.y}_{crispScale}";
		}

		private static string CalculateDescriptionHash(string text, Vector2 size, int crispScale, bool large)
		{
			// The large flag is part of the key, so one text at one size can hold two separate
			// description sizes.
			return $"{text}_{(int)size.x}_{(int)size.y}_{crispScale}_{large}";
		}

		public static bool GetNameSize(string text, Vector2 size, int crispScale, out int value)
		{
			string hash = CalculateNameHash(text, size, crispScale);
			if (nameSizeCache.TryGetValue(hash, out int cacheValue))
			{
				value = cacheValue;
				return true;
			}

			// A miss yields false with value 0; 0 is not a cached result.
			value = 0;
			return false;
		}

		public static void SetNameSize(string text, Vector2 size, int crispScale, int value)
		{
			string hash = CalculateNameHash(text, size, crispScale);
			// The indexer overwrites any earlier value for the same key instead of throwing on
			// duplicates.
			nameSizeCache[hash] = value;
		}

		public static bool GetDescriptionSize(string text, Vector2 size, int crispScale, bool large, out int value)
		{
			string hash = CalculateDescriptionHash(text, size, crispScale, large);
			if (descriptionSizeCache.TryGetValue(hash, out int cacheValue))
			{
				value = cacheValue;
				return true;
			}

			value = 0;
			return false;
		}

		public static void SetDescriptionSize(string text, Vector2 size, int crispScale, bool large, int value)
		{
			string hash = CalculateDescriptionHash(text, size, crispScale, large);
			descriptionSizeCache[hash] = value;
		}
	}
}
