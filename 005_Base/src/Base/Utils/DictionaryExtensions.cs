/*
 * Small IDictionary helpers: insert-or-update, either in place or on a new copy, plus lookups that
 * return a nullable struct or a fallback value instead of throwing on a missing key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Base.Utils
{
    public static class DictionaryExtensions
    {
        public static IDictionary<TKey, TValue> AddOrUpdateInPlace<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey key,
            Func<TValue> addF,
            Func<TValue, TValue> updateF)
        {
            // Only one callback runs: updateF with the current value when the key exists, addF
            // otherwise.
            if (dictionary.ContainsKey(key))
            {
                var current = dictionary[key];
                dictionary[key] = updateF(current);
            }
            else
            {
                dictionary.Add(key, addF());
            }
            return dictionary;
        }

        ///<summary>
        /// This method does not modify the passed dictionary.
        ///</summary>
        public static IDictionary<TKey, TValue> AddOrUpdate<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey key,
            Func<TValue> addF,
            Func<TValue, TValue> updateF)
        {
            // The copy is a new Dictionary built with the default key comparer, so a custom
            // comparer on the input is not carried over.
            var dictionaryCopy = dictionary.ToDictionary(kv => kv.Key, kv => kv.Value);
            if (dictionaryCopy.ContainsKey(key))
            {
                var current = dictionaryCopy[key];
                dictionaryCopy[key] = updateF(current);
            }
            else
            {
                dictionaryCopy.Add(key, addF());
            }
            return dictionaryCopy;
        }

        public static bool TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, out TValue? t)
            where TValue : struct
        {
            if (dictionary.ContainsKey(key))
            {
                t = dictionary[key];
                return true;
            }

            // A missing key yields null, so a stored default value such as 0 can still be told
            // apart from absence.
            t = null;
            return false;
        }

        public static TValue GetOr<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue or)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }

            return or;
        }
    }
}
