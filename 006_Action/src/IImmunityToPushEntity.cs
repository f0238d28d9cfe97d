/*
 * Read-write flag for whether an entity has immunity to push.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToPushEntity{
	bool hasImmunityToPush { get; set; }
}
