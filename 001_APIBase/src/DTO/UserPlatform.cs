/*
 * Platforms are numbered 0 (Steam) to 4 (PC), and Encodings writes this number ahead of user IDs.
 */
namespace APIBase.DTO
{
    public enum UserPlatform
    {
        Steam,
        Web,
        Android,
        IOS,
        PC,
    }
}
