/*
 * Checks level name length and turns vote or completion counts into Wilson lower-bound scores at
 * 95% confidence, returning null when there is no data.
 */
using System;

namespace APIBase
{
    public static class Utils
    {
        public static bool IsValidLevelName(string name)
        {
            // Length counts UTF-16 chars, and anything from 5 to 25 inclusive passes.
            if (name.Length < 5) return false;
            if (name.Length > 25) return false;
            return true;
        }
        private const float z = 1.96f * 1.96f;
        public static float? ScoreRatings(int positive, int count)
        {
            if (count == 0) return null;
            float p = (float)positive / count;
            // Example: 1 positive of 1 gives (1 + 1.9208 - 1.9208) / 4.8416, about 0.21.
            float nest2 = (p + z / (2 * count) - 1.96f * (float)Math.Pow((p * (1 - p) + z / (4 * count)) / count, 0.5)) / (1 + z / count);
            return nest2;
        }
        public static float? DifficultyRatings(int completions, int attempts)
        {
            if (attempts == 0) return null;
            // Uses the failure share, clamped at zero if completions exceed attempts.
            float p = (float)Math.Max(0, attempts - completions) / attempts;
            float nest2 = (p + z / (2 * attempts) - 1.96f * (float)Math.Pow((p * (1 - p) + z / (4 * attempts)) / attempts, 0.5)) / (1 + z / attempts);
            return nest2;
        }

    }
}
