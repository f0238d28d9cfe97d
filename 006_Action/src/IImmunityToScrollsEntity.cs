/*
 * Read-write flag for whether an entity has immunity to scrolls.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToScrollsEntity{
	bool hasImmunityToScrolls { get; set; }
}
