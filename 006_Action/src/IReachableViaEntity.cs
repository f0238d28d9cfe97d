/*
 * Lets an entity hold, replace or drop reachability paths: unsmoothed and smoothed paths onto the
 * target, and unsmoothed and smoothed four-neighbor paths, all as board location arrays.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

public interface IReachableViaEntity{
	ReachableViaComponent reachableVia { get; }
	bool hasReachableVia { get; }

	void AddReachableVia(BoardLocation[] newUnsmoothedOnTargetPath, BoardLocation[] newSmoothedOnTargetPath, BoardLocation[] newUnsmoothed4NeighborPath, BoardLocation[] newSmoothed4NeighborPath);
	void ReplaceReachableVia(BoardLocation[] newUnsmoothedOnTargetPath, BoardLocation[] newSmoothedOnTargetPath, BoardLocation[] newUnsmoothed4NeighborPath, BoardLocation[] newSmoothed4NeighborPath);
	void RemoveReachableVia();
}
