/*
 * Request data for one user: Base64 ID without platform, the platform, and Base64 username.
 */
namespace APIBase.DTO
{
    public class CreateUserRequest
    {
        public string IdWithoutPlatformBase64 { get; set; }
        public UserPlatform Platform { get; set; }
        public string UsernameBase64 { get; set; }
    }
}
