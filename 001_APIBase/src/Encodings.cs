/*
 * Builds and reads Base64 text for level and user fields: encoders put one zero byte before the
 * UTF-8 or integer bytes, and decoders skip the first byte, whatever it holds, then decode the
 * rest as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace APIBase
{
    public static class Encodings
    {
        /// <summary>
        /// For example "ab" becomes bytes 00 61 62, which is Base64 "AGFi", and DecodeLevelContent
        /// turns "AGFi" back into "ab".
        /// </summary>
        public static string EncodeLevelContentForSubmission(string content) => Convert.ToBase64String(new byte[1] { 0 }.Concat(Encoding.UTF8.GetBytes(content)).ToArray());
        public static string DecodeLevelContent(string base64)
        {
            var bytes = Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(bytes.Skip(1).ToArray());
        }
        public static string EncodeLevelNameForSubmission(string name) => Convert.ToBase64String(new byte[1] { 0 }.Concat(Encoding.UTF8.GetBytes(name)).ToArray());
        public static string DecodeLevelName(string base64)
        {
            var bytes = Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(bytes.Skip(1).ToArray());
        }
        public static string EncodeUsernameForSubmission(string username) => Convert.ToBase64String(new byte[1] { 0 }.Concat(Encoding.UTF8.GetBytes(username)).ToArray());
        public static string DecodeUsername(string base64)
        {
            var bytes = Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(bytes.Skip(1).ToArray());
        }
        /// <summary>
        /// Each int adds four bytes in BitConverter's machine byte order, so three ints give 13
        /// bytes including the zero prefix.
        /// </summary>
        public static string EncodeLevelSolutionForSubmission(IEnumerable<int> solution) => Convert.ToBase64String(new byte[1] { 0 }.Concat(solution.SelectMany(BitConverter.GetBytes)).ToArray());
        /// <summary>
        /// Writes the platform number as four BitConverter bytes, then the ID bytes unchanged, with
        /// no zero prefix and no Base64 step.
        /// </summary>
        public static byte[] CombineUserAndPlatformToUserID(byte[] userIdWithoutPlatform, DTO.UserPlatform platform) => BitConverter.GetBytes((int)platform).Concat(userIdWithoutPlatform).ToArray();
    }
}
