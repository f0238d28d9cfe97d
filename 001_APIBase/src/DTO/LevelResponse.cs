/*
 * Response data for one level: Base64 name, content, solution and creator username, the creator's
 * platform, creation time and version, plus counts of completions, thumbs-up votes and attempts.
 */
using System;

namespace APIBase.DTO
{
    public class LevelResponse
    {
        public Guid Id { get; set; }
        public string NameBase64 { get; set; }
        public string ContentBase64 { get; set; }
        public string SolutionBase64 { get; set; }
        public string CreatorUsernameBase64 { get; set; }
        public UserPlatform UserPlatform { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public int Version { get; set; }

        public int Completions { get; set; }
        public int ThumbsUp { get; set; }
        public int Attempts { get; set; }
    }
}
