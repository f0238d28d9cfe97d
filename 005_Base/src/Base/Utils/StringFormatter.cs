/*
 * Replaces {key} placeholders in a string with values looked up by name. Placeholders with no
 * matching key are kept as they are. Literal text between matches is copied from a running start
 * index, and the tail after the last match is appended at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Base.Utils
{
    public static class StringFormatter
    {
        static Regex reg = new Regex("({)([^}]+)(})", RegexOptions.IgnoreCase);

        public static String MyFormat(this String aFormat, params (String, Object)[] values)
        {
            // Duplicate keys in the tuples make ToDictionary throw.
            return MyFormat(aFormat, values.ToDictionary(t => t.Item1, t => t.Item2));
        }

        public static String MyFormat(this String aFormat, IDictionary<string, object> values)
        {
            // With an empty map the input is returned untouched, placeholders included.
            if (values.Count <= 0)
            {
                return aFormat;
            }

            var sb = new StringBuilder();
            var mc = reg.Matches(aFormat);
            var startIndex = 0;
            foreach (var m in mc)
            {
                var g = ((Match)m).Groups[2];
                // The group index points just past "{", so subtracting one drops the brace.
                // Example: "Hi {name}!" appends "Hi ", then the value, then "!" from index 9.
                var length = g.Index - startIndex - 1;
                sb.Append(aFormat.Substring(startIndex, length));

                var key = g.Value;
                if (values.TryGetValue(key, out var value))
                {
                    sb.Append(value);
                }
                else
                {
                    sb.Append("{");
                    sb.Append(g.Value);
                    sb.Append("}");
                }

                // The plus one skips the closing "}".
                startIndex = g.Index + g.Length + 1;
            }

            if (startIndex < aFormat.Length)
            {
                sb.Append(aFormat.Substring(startIndex));
            }

            return sb.ToString();
        }
    }
}
