/*
 * Read-write flag for whether an entity has immunity to poison.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToPoisonEntity{
	bool hasImmunityToPoison { get; set; }
}
