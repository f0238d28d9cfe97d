using System;

namespace Base.Utils
{
    public static class RomanNumerals
    {
        /// <summary>
        /// Greedily takes the largest value from 1000 down to 1, including subtractive pairs such
        /// as 900 and 4, and recurses on the rest: 1994 becomes M + CM + XC + IV = MCMXCIV. Zero
        /// gives an empty string, and anything outside 0 to 3999 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string To(int number)
        {
            if (number < 0 || number > 3999) {
                throw new ArgumentOutOfRangeException();
            }

            if (number < 1) {
                return string.Empty;
            }

            if (number >= 1000) {
                return "M" + To(number - 1000);
            }

            if (number >= 900) {
                return "CM" + To(number - 900);
            }

            if (number >= 500)
            {
                return "D" + To(number - 500);
            }

            if (number >= 400)
            {
                return "CD" + To(number - 400);
            }

            if (number >= 100)
            {
                return "C" + To(number - 100);
            }

            if (number >= 90)
            {
                return "XC" + To(number - 90);
            }

            if (number >= 50)
            {
                return "L" + To(number - 50);
            }

            if (number >= 40)
            {
                return "XL" + To(number - 40);
            }

            if (number >= 10)
            {
                return "X" + To(number - 10);
            }

            if (number >= 9)
            {
                return "IX" + To(number - 9);
            }

            if (number >= 5)
            {
                return "V" + To(number - 5);
            }

            if (number >= 4)
            {
                return "IV" + To(number - 4);
            }

            if (number >= 1)
            {
                return "I" + To(number - 1);
            }

            throw new Exception("Impossible state reached");
        }

        public static string To(int number, bool applyI1Hack, string lang)
        {
            // The language check runs before the range check, so for these languages any integer,
            // even a negative one, is returned as decimal digits.
            if (lang == "zh" || lang == "zh_Hant" || lang == "ja") {
                return $"{number}";
            }
            string translated = To(number);

            // The replacement happens after conversion, so 4 becomes "1V" and 9 becomes "1X".
            if (applyI1Hack)
            {
                // In pixelart, the I is too similar to the 1.
                return translated.Replace("I", "1");
            }

            return translated;
        }
    }
}
