/*
 * Lets an entity hold, replace or drop a telegraphed move given as a single board direction.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

public interface ITelegraphedMoveEntity{
	TelegraphedMoveComponent telegraphedMove { get; }
	bool hasTelegraphedMove { get; }

	void AddTelegraphedMove(Base.Board.BoardDirection newDirection);
	void ReplaceTelegraphedMove(Base.Board.BoardDirection newDirection);
	void RemoveTelegraphedMove();
}
