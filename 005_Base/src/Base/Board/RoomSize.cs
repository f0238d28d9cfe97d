/*
 * Three room size categories, declared from smallest to largest.
 */
namespace Base.Board
{
    public enum RoomSize
    {
        Small,
        Medium,
        Large
    }
}
