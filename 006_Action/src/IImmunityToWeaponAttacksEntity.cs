/*
 * Read-write flag for whether an entity has immunity to weapon attacks.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToWeaponAttacksEntity{
	bool hasImmunityToWeaponAttacks { get; set; }
}
