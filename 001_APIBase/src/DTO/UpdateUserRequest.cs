/*
 * Request data holding a user's Base64 ID without platform, Base64 username and platform.
 */
namespace APIBase.DTO
{
    public class UpdateUserRequest
    {
        public string UserIdWithoutPlatformBase64 { get; set; }
        public string UsernameBase64 { get; set; }
        public UserPlatform UserPlatform { get; set; }
    }
}
