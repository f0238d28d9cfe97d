/*
 * Node contract: walkability, and the cost of moving to a node of the same type, both given a
 * context.
 */
namespace Pathfinding
{
    public interface IPathNode<TUserContext, TToNode> where TToNode : IPathNode<TUserContext, TToNode>
    {
        bool IsWalkable(TUserContext inContext);

        double TransitionCost(TToNode to, TUserContext inContext);
    }
}
