/*
 * Contract for objects that carry a readable and writable integer Index.
 */
namespace Pathfinding
{
    public interface IIndexedObject
    {
        int Index { get; set; }
    }
}
