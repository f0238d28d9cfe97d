/*
 * Read-write flag for whether an entity has immunity to auras.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToAurasEntity{
	bool hasImmunityToAuras { get; set; }
}
