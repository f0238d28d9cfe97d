namespace Action
{
    /// <summary>
    /// Reasons passed along when a card is destroyed.
    /// </summary>
    public enum DestroyCardReason
    {
        EndOfRoom,
        Other,
        Fire,
        BloodyChestTrigger,
        SarcophagusTrigger,
        Burned,
        CardSurvivedAndDecayed,
        Collected,
        DESTROYED_SILENT,
        EndOfDay,
        Expire,
        HeroMoved,
        Killed,
        Solved,
    }
    
    /// <summary>
    /// How a card came to change board location.
    /// </summary>
    public enum MoveReason
    {
        Walk,
        Pushed,
        Swap,
        Teleport,
        Reposition,
    }
}
