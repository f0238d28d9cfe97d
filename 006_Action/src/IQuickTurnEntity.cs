/*
 * Read-write bool flag that marks an entity as taking a quick turn.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IQuickTurnEntity{
	bool isQuickTurn { get; set; }
}
