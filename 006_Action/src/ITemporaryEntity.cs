/*
 * Read-write bool flag that marks an entity as temporary.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ITemporaryEntity{
	bool isTemporary { get; set; }
}
