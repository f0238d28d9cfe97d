/*
 * Lets an entity hold, replace or drop a line-of-sight path as unsmoothed and smoothed board
 * location arrays.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

public interface ILineOfSightViaEntity{
	LineOfSightViaComponent lineOfSightVia { get; }
	bool hasLineOfSightVia { get; }

	void AddLineOfSightVia(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
	void ReplaceLineOfSightVia(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
	void RemoveLineOfSightVia();
}
