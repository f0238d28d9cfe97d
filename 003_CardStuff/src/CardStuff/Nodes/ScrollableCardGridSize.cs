/*
 * Two size options for a scrollable card grid: large and small.
 */
namespace CardStuff.Nodes
{
    public enum ScrollableCardGridSize
    {
        Large,
        Small
    }
}
