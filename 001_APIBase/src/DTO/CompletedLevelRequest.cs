/*
 * Holds the same user fields and level Guid as the attempt request, plus a boolean thumbs-up vote
 * for that level.
 */
using System;

namespace APIBase.DTO
{
    public class CompletedLevelRequest
    {
        public string IdWithoutPlatformBase64 { get; set; }
        public UserPlatform Platform { get; set; }
        public string UsernameBase64 { get; set; }
        public Guid LevelId { get; set; }
        public bool ThumbsUp { get; set; }
    }
}
