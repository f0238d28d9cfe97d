/*
 * Read-write flag for whether an entity has immunity to lightning.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToLightningEntity{
	bool hasImmunityToLightning { get; set; }
}
