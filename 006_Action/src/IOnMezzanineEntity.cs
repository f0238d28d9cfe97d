/*
 * Read-write bool flag that marks an entity as on the mezzanine.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IOnMezzanineEntity{
		 bool isOnMezzanine { get; set; }
}
