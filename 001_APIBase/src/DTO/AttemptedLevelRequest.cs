/*
 * Request data naming one level by Guid and one user by Base64 ID, platform and Base64 username.
 */
using System;

namespace APIBase.DTO
{
    public class AttemptedLevelRequest
    {
        public string IdWithoutPlatformBase64 { get; set; }
        public UserPlatform Platform { get; set; }
        public string UsernameBase64 { get; set; }
        public Guid LevelId { get; set; }
    }
}
