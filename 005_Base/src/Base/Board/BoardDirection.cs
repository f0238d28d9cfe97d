/*
 * Eight compass directions, clockwise from North; declaration order sets each member's integer
 * value.
 */
namespace Base.Board
{
    public enum BoardDirection
    {
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest
    }
}
