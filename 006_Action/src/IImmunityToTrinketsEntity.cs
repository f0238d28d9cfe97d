/*
 * Read-write flag for whether an entity has immunity to trinkets.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToTrinketsEntity{
	bool hasImmunityToTrinkets { get; set; }
}
