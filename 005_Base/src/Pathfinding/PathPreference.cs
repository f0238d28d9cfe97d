/*
 * Two path preference options, numbered from zero in declaration order.
 */
namespace Pathfinding
{
    public enum PathPreference
    {
        PreferVisuallyShortest,
        PreferVertical
    }
}
