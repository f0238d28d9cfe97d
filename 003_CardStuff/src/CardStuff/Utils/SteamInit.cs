namespace CardStuff.Utils
{
    /// <summary>
    /// Status codes of GodotSteam's steamInitEx.
    /// </summary>
    public enum SteamInit
    {
        STATUS_OK = 0,
        STATUS_FAILED_GENERIC = 1,
        STATUS_NO_STEAM_CLIENT = 2,
        STATUS_VERSION_MISMATCH = 3
    }
}
