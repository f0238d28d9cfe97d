/*
 * Enumerations of reasons why a card gets destroyed or moved on the board.
 */
namespace Action
{
    public enum DestroyCardReason
    {
        EndOfRoom,
        Other,
        Fire,
        BloodyChestTrigger,
        SarcophagusTrigger,
    }
    
    public enum MoveReason
    {
        Walk,
        Pushed,
        Swap,
        Teleport,
        Reposition,
    }
}
