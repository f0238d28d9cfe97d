/*
 * Lets an entity hold, replace or drop an eight-direction line-of-sight path, kept both unsmoothed
 * and smoothed as board location arrays.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

public interface ILineOfSight8DirectionViaEntity{
	LineOfSight8DirectionViaComponent lineOfSight8DirectionVia { get; }
	bool hasLineOfSight8DirectionVia { get; }

	void AddLineOfSight8DirectionVia(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
	void ReplaceLineOfSight8DirectionVia(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
	void RemoveLineOfSight8DirectionVia();
}
