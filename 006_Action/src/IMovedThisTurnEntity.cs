/*
 * Read-write bool flag that marks an entity as moved this turn.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IMovedThisTurnEntity{
	bool isMovedThisTurn { get; set; }
}
