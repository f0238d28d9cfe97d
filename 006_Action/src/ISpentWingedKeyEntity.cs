/*
 * Read-write bool flag that marks an entity as having spent a winged key.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ISpentWingedKeyEntity{
	bool isSpentWingedKey { get; set; }
}
