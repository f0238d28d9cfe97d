/*
 * Read-write flag for whether an entity has immunity to holy.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToHolyEntity{
	bool hasImmunityToHoly { get; set; }
}
