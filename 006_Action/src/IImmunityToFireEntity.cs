/*
 * Read-write flag for whether an entity has immunity to fire.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToFireEntity{
	bool hasImmunityToFire { get; set; }
}
