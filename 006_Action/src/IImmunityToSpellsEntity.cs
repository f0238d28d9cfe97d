/*
 * Read-write flag for whether an entity has immunity to spells.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToSpellsEntity{
	bool hasImmunityToSpells { get; set; }
}
