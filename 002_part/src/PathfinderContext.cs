using Base.Board;

/// <summary>
/// Represents the context for the pathfinding algorithm, including the start and finish locations.
/// </summary>
public class PathfinderContext
{
	/// <summary>
	/// Fixed at construction; the private setters leave no way to change the route's endpoints or
	/// flag afterwards.
	/// </summary>
	public BoardLocation Start { get; private set; }
	public BoardLocation Finish { get; private set; }
	public bool IgnoreTargetNotTraversable { get; private set; }

	public PathfinderContext(BoardLocation start, BoardLocation finish,
	bool ignoreTargetNotTraversable)
	{
		Start = start;
		Finish = finish;
		IgnoreTargetNotTraversable = ignoreTargetNotTraversable;
	}
}
