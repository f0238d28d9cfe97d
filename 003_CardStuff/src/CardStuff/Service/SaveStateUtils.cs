/*
 * Helpers for maps from a hero key to an array of target IDs, treating each array as a set.
 * AddOrUpdate skips values already present, and Except and Union build new dictionaries through
 * it. Remove returns a changed copy rather than editing its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Utils;

namespace CardStuff.Service
{
    public static class SaveStateUtils
    {
        public static bool Contains(IDictionary<string, string[]> haystack, string hero, string needle) {
            if (!haystack.TryGetValue(hero, out var values)) {
                return false;
            }

            return values.Contains(needle);
        }

        /// <summary>
        /// Returns the input unchanged when the value is already listed. Otherwise the AddOrUpdate
        /// extension starts a one-element array or appends the value and drops duplicates.
        /// </summary>
        public static IDictionary<string, string[]> AddOrUpdate(IDictionary<string, string[]> haystack, string hero, string add) {
            if (Contains(haystack, hero, add)) {
                return haystack;
            }

            return haystack.AddOrUpdate(
                hero,
                () => new string[] { add },
                existing => existing.Append(add).Distinct().ToArray()
            );
        }

        /// <summary>
        /// Edits a shallow copy and keeps the hero key even when its array ends up empty, so
        /// {knight:[a]} minus a gives {knight:[]}.
        /// </summary>
        public static IDictionary<string, string[]> Remove(IDictionary<string, string[]> haystack, string hero, string remove) {
            if (haystack.TryGetValue(hero, out var values)) {
                var copy = haystack.ToDictionary(kv => kv.Key, kv => kv.Value);
                copy[hero] = values.Except(new string[] { remove }).ToArray();
                return copy;
            }

            return haystack;
        }

        // a \ b
        public static IDictionary<string, string[]> Except(IDictionary<string, string[]> a,
            IDictionary<string, string[]> b) {
            IDictionary<string, string[]> ret = new Dictionary<string, string[]>();
            // Keys absent from b keep a's array as it is. For shared keys, only IDs missing from b
            // are kept, so a={knight:[x,y]} with b={knight:[y]} gives {knight:[x]}, and a key
            // whose IDs all appear in b is left out.
            foreach (var kv in a) {
                if (b.TryGetValue(kv.Key, out var others)) {
                    foreach (var targetID in kv.Value) {
                        if (!others.Contains(targetID)) {
                            ret = AddOrUpdate(ret, kv.Key, targetID);
                        }
                    }
                }
                else {
                    ret.Add(kv.Key, kv.Value);
                }
            }

            return ret;
        }
        
        public static IDictionary<string, string[]> Union(IDictionary<string, string[]> a,
            IDictionary<string, string[]> b) {
            IDictionary<string, string[]> ret = new Dictionary<string, string[]>();
            // Passing every ID of a, then of b, through AddOrUpdate merges the arrays of shared
            // keys and drops duplicates.
            foreach (var kv in a) {
                foreach (var targetID in kv.Value) {
                    ret = AddOrUpdate(ret, kv.Key, targetID);
                }
            }

            foreach (var kv in b) {
                foreach (var targetID in kv.Value) {
                    ret = AddOrUpdate(ret, kv.Key, targetID);
                }
            }

            return ret;
        }
    }
}
