/*
 * Request data pairing a user's Base64 ID and platform with game version text and two userdata
 * strings.
 */
namespace APIBase.DTO
{
    public class SendUserSnapshotRequest
    {
        public string IdWithoutPlatformBase64 { get; set; }
        public UserPlatform Platform { get; set; }
        public string GameVersion { get; set; }
        public string MetaUserdata { get; set; }
        public string DungeonRunUserdata { get; set; }
    }
}
