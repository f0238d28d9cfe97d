/*
 * Checks the static helpers of the API layer: level-name length limits, vote-based ratings, and
 * the Base64 encoders and decoders used for submissions. Each encoder writes a zero byte before
 * its payload and each decoder strips it, so every round-trip assert pairs an encoder with its
 * matching decoder.
 */
using System;
using System.Text;
using APIBase;
using APIBase.DTO;
using Xunit;

namespace APIBaseTests
{
    public class APIBaseTests
    {
        /// <summary>
        /// Lengths 4 and 26 fail while 5 and 25 pass, so both ends of the accepted 5 to 25 range
        /// are inclusive.
        /// </summary>
        [Theory]
        [InlineData("abcd", false)]
        [InlineData("abcde", true)]
        [InlineData("abcdefghijklmnopqrstuvwxy", true)]
        [InlineData("abcdefghijklmnopqrstuvwxyz", false)]
        public void LevelNameBoundsAreInclusive(string name, bool valid)
        {
            Assert.Equal(valid, Utils.IsValidLevelName(name));
        }

        [Fact]
        public void RatingsAreNullWithoutVotesAndUseTheWilsonLowerBound()
        {
            // With no votes the result is null rather than a number, so callers must handle a
            // missing rating.
            Assert.Null(Utils.ScoreRatings(0, 0));
            Assert.Null(Utils.DifficultyRatings(0, 0));
            // 8 of 10 comes out near 0.49, far below the raw share of 0.8, as a lower bound on few
            // votes does.
            Assert.Equal(0.49f, Utils.ScoreRatings(8, 10).Value, 2);
            // Difficulty with 2 of 10 gives the same 0.49 that score gives with 8 of 10.
            Assert.Equal(0.49f, Utils.DifficultyRatings(2, 10).Value, 2);
            // A first argument larger than the second still yields 0 rather than throwing or going
            // negative.
            Assert.Equal(0f, Utils.DifficultyRatings(12, 10).Value, 3);
        }

        [Fact]
        public void EncodersPrefixAZeroByteAndDecodersDropIt()
        {
            // An empty level encodes to the zero byte alone.
            Assert.Equal("AA==", Encodings.EncodeLevelContentForSubmission(""));
            // Non-ASCII text is stored as UTF-8 after the zero byte, which is why it is read back
            // from index 1.
            var bytes = Convert.FromBase64String(Encodings.EncodeLevelNameForSubmission("Grüße"));
            Assert.Equal(0, bytes[0]);
            Assert.Equal("Grüße", Encoding.UTF8.GetString(bytes, 1, bytes.Length - 1));
            Assert.Equal("a level\n1,2", Encodings.DecodeLevelContent(Encodings.EncodeLevelContentForSubmission("a level\n1,2")));
            Assert.Equal("Grüße", Encodings.DecodeLevelName(Encodings.EncodeLevelNameForSubmission("Grüße")));
            Assert.Equal("player_1", Encodings.DecodeUsername(Encodings.EncodeUsernameForSubmission("player_1")));
        }

        [Fact]
        public void SolutionIsFourBytesAnIntAfterTheZeroByte()
        {
            // Each int is laid out with BitConverter, so 1 and 258 take four bytes each after the
            // zero byte, nine bytes in all, in the machine's byte order.
            var bytes = Convert.FromBase64String(Encodings.EncodeLevelSolutionForSubmission(new[] { 1, 258 }));
            Assert.Equal(Concat(new byte[] { 0 }, BitConverter.GetBytes(1), BitConverter.GetBytes(258)), bytes);
        }

        [Fact]
        public void UserIdStartsWithThePlatform()
        {
            var id = Encodings.CombineUserAndPlatformToUserID(new byte[] { 7, 8 }, UserPlatform.Android);
            // The platform comes first as a four-byte int (2 for Android), then the raw user
            // bytes, so the same user bytes on another platform give a different ID.
            Assert.Equal(Concat(BitConverter.GetBytes(2), new byte[] { 7, 8 }), id);
            Assert.NotEqual(id, Encodings.CombineUserAndPlatformToUserID(new byte[] { 7, 8 }, UserPlatform.Web));
        }

        /// <summary>
        /// Joins the byte arrays in argument order into one array.
        /// </summary>
        private static byte[] Concat(params byte[][] parts)
        {
            var all = new System.Collections.Generic.List<byte>();
            foreach (var p in parts) all.AddRange(p);
            return all.ToArray();
        }
    }
}
