using System.Collections.Generic;
using Godot;
using Godot.Collections;

namespace Base.Utils
{
    /// <summary>
    /// Typed reads from an untyped Godot Dictionary.
    /// </summary>
    public static class GodotDictionaryExtensions
    {
        /**
         * The name of this method is a bit misleading,
         * because it also returns defaultValue when the value is present but not of the correct type.
         */
        public static T GetOr<T>(this Dictionary d, object key, T defaultValue)
        {
            if (!d.Contains(key))
            {
                return defaultValue;
            }
            var value = d[key];
            // The type test is strict: a number stored with a different numeric type, for example
            // a float where T is int, fails the match and falls back to the default.
            if (value is T tValue)
            {
                return tValue;
            }
            return defaultValue;
        }

        public static bool TryGet<T>(this Dictionary d, object key, out T ret)
        {
            if (!d.Contains(key))
            {
                ret = default;
                return false;
            }
            var value = d[key];
            if (value is T tValue)
            {
                ret = tValue;
                return true;
            }
            ret = default;
            return false;
        }
    }
}
