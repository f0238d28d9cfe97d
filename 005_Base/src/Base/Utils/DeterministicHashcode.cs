/*
 * Hashes a string from its characters alone, so the result stays the same across process runs,
 * unlike string.GetHashCode in .NET Core.
 */
namespace Base.Utils
{
    public static class DeterministicHashcode
    {
        public static int GetDeterministicHashCode(this string str)
        {
            unchecked
            {
                int hash1 = (5381 << 16) + 5381;
                int hash2 = hash1;

                // Even-index characters feed hash1 and odd-index ones feed hash2.
                for (int i = 0; i < str.Length; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ str[i];
                    if (i == str.Length - 1)
                        break;
                    hash2 = ((hash2 << 5) + hash2) ^ str[i + 1];
                }

                return hash1 + (hash2 * 1566083941);
            }
        }
    }
}
