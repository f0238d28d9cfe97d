/*
 * Read-write flag for whether an entity has immunity to falling.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToFallingEntity{
	bool hasImmunityToFalling { get; set; }
}
