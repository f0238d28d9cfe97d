/*
 * Read-write bool flag that marks an entity as a teleportable location.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ITeleportableLocationEntity{
		 bool isTeleportableLocation { get; set; }
}
