using Base.Board;
using Pathfinding;

/// <summary>
/// Represents a node in the tile path.
/// </summary>
public class TilePathNode : IPathNode<PathfinderContext, TilePathNode>
{
	/// <summary>
	/// Stored per square; IsWalkable may still report true for a blocked finish square.
	/// </summary>
	public readonly bool isWalkable;
	public readonly BoardLocation location;

	public TilePathNode(bool isWalkable, BoardLocation location)
	{
		this.isWalkable = isWalkable;
		this.location = location;
	}

	/// <summary>
	/// Determines if this node is walkable with the given context.
	/// </summary>
	/// <param name="context">The context for the pathfinding algorithm.</param>
	/// <returns>True if the node is walkable, false otherwise.</returns>
	public bool IsWalkable(PathfinderContext context)
	{
		// This allows pathing to a target that is not traversable.
		if (context.IgnoreTargetNotTraversable && location == context.Finish)
			return true;
		// Only the finish square escapes this check, and only when the context flag is set; every
		// other square uses its own flag.
		return isWalkable;
	}

	/// <summary>
	/// Calculates the transition cost from this node to another node.
	/// </summary>
	/// <param name="to">The target node.</param>
	/// <param name="inContext">The context for the pathfinding algorithm.</param>
	/// <returns>The transition cost.</returns>
	public double TransitionCost(TilePathNode to, PathfinderContext inContext)
	{
		// Every step costs one regardless of either square, so the cheapest route is the one with
		// the fewest steps.
		return 1;
	}
}
