/*
 * Reasons given to OnTryToRemoveFromBoard when a card leaves the board.
 */
namespace Core.Action
{
    public enum RemoveFromBoardReason
    {
        PushOff,
        Retreat,
        DeactivateAura,
        Replace,
        EndOfRound,
        CastScroll
    }
}
