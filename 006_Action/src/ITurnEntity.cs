/*
 * Lets an entity hold, replace or drop an integer turn number.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ITurnEntity{
	TurnComponent turn { get; }
	bool hasTurn { get; }

	void AddTurn(int newTurn);
	void ReplaceTurn(int newTurn);
	void RemoveTurn();
}
