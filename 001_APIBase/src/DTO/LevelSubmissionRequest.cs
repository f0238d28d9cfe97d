namespace APIBase.DTO
{
    public class LevelSubmissionRequest
    {
        public string NameBase64 { get; set; }
        public string ContentBase64 { get; set; }
        /// <summary>
        /// This holds the payload from EncodeLevelSolutionForSubmission, four bytes per int after
        /// the prefix byte.
        /// </summary>
        public string SolutionBase64 { get; set; }

        /// <summary>
        /// The ID for the level creator. This is can be their Steam ID for Steam users, an
        /// auto-generated ID for browser users, etc.
        /// </summary>
        public string UserIdWithoutPlatformBase64 { get; set; }

        /// <summary>
        /// This is zero-prefixed Base64 from EncodeUsernameForSubmission.
        /// </summary>
        public string UsernameBase64 { get; set; }
        public UserPlatform UserPlatform  { get; set; }
    }
}
