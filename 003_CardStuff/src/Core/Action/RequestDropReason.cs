/*
 * Reasons passed to OnDropRequest when gear is asked to drop.
 */
namespace Core.Action
{
    public enum RequestDropReason
    {
        Used,
        ForceDrop,
        EndOfRoom
    }
}
