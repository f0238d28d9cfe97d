/*
 * Gives set-style operations on dictionaries that map a string key to an array of strings, plus a
 * merge for integer dictionaries that keeps the larger value. Contains, AddOrUpdate and Remove are
 * extension methods that return a dictionary for the caller to keep. Except and Union build new
 * dictionaries by repeatedly calling AddOrUpdate, so the values for each key stay free of
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Utils;

namespace CardStuff.Service
{
    public static class SaveStateUtils
    {
        /// <summary>
        /// Returns false when the key is absent rather than throwing.
        /// </summary>
        public static bool Contains(this IDictionary<string, string[]> haystack, string hero, string needle)
        {
            if (haystack.TryGetValue(hero, out string[] needles))
                return needles.Contains(needle);
            return false;
        }
        public static IDictionary<string, string[]> AddOrUpdate(this IDictionary<string, string[]> haystack, string hero, string add)
        {
            // If the value is already there, the same dictionary instance is returned unchanged.
            if (Contains(haystack, hero, add))
            {
                return haystack;
            }
            // Delegates to a three-argument AddOrUpdate overload, giving it a factory for a new
            // key and an updater for an existing array. Distinct keeps each value at most once.
            return haystack.AddOrUpdate(hero, () => new[] { add }, (existing) =>
            {
                return existing.Append(add).Distinct().ToArray();
            });
        }

        public static IDictionary<string, string[]> Remove(this IDictionary<string, string[]> haystack, string hero, string remove)
        {
            if (haystack.TryGetValue(hero, out string[] needles))
            {
                // Works on a shallow copy, so the input dictionary keeps its old array. Because
                // LINQ Except has set behaviour, it also removes duplicates: ["a","b","a"] minus
                // "b" gives ["a"]. A missing key returns the input as is.
                var output = haystack.ToDictionary(kv => kv.Key, kv => kv.Value);
                output[hero] = needles.Except(new string[] { remove }).ToArray();
                return output;
            }
            return haystack;
        }

        /// <summary>
        /// Computes a difference per key. For example, a {k:[x,y]} and b {k:[y]} give {k:[x]}. A
        /// key whose values all appear in b is left out entirely, and a key missing from b keeps
        /// a's array by reference.
        /// </summary>
        public static IDictionary<string, string[]> Except(IDictionary<string, string[]> a, IDictionary<string, string[]> b)
        {
            IDictionary<string, string[]> output = new Dictionary<string, string[]>();

            foreach (var kv in a)
            {
                if (b.TryGetValue(kv.Key, out string[] needles))
                {
                    foreach (var needle in kv.Value)
                    {
                        if (!needles.Contains(needle))
                        {
                            output = AddOrUpdate(output, kv.Key, needle);
                        }
                    }
                }
                else
                {
                    output.Add(kv.Key, kv.Value);
                }
            }
            return output;
        }

        /// <summary>
        /// Adds all of a's values and then all of b's through AddOrUpdate, so a {k:[x]} and b
        /// {k:[x,y]} give {k:[x,y]}. A key that has an empty array on both sides never gets an
        /// entry.
        /// </summary>
        public static IDictionary<string, string[]> Union(IDictionary<string, string[]> a, IDictionary<string, string[]> b)
        {
            IDictionary<string, string[]> output = new Dictionary<string, string[]>();

            foreach (var kv in a)
            {
                foreach (var needle in kv.Value)
                {
                    output = AddOrUpdate(output, kv.Key, needle);
                }
            }

            foreach (var kv in b)
            {
                foreach (var needle in kv.Value)
                {
                    output = AddOrUpdate(output, kv.Key, needle);
                }
            }

            return output;
        }

        /// <summary>
        /// Copies a, then merges b while keeping the larger value for each shared key. For example,
        /// a {s:3} and b {s:5,t:1} give {s:5,t:1}.
        /// </summary>
        public static IDictionary<string, int> UnionWithHighest(IDictionary<string, int> a, IDictionary<string, int> b)
        {
            IDictionary<string, int> output = new Dictionary<string, int>();
            foreach (var kv in a)
            {
                output[kv.Key] = kv.Value;
            }

            foreach (var kv in b)
            {
                if (output.TryGetValue(kv.Key, out int n))
                {
                    output[kv.Key] = global::System.Math.Max(n, kv.Value);
                }
                else
                {
                    output.Add(kv.Key, kv.Value);
                }
            }

            return output;
        }
    }
}
