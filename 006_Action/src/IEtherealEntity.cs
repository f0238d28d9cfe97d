/*
 * Read-write bool flag that marks an entity as ethereal.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IEtherealEntity{
	bool isEthereal { get; set; }
}
