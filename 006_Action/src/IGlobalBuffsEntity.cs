/*
 * Lets an entity hold, replace or drop an array of global IBuff buffs.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base;

public interface IGlobalBuffsEntity{
	GlobalBuffsComponent globalBuffs { get; }
	bool hasGlobalBuffs { get; }

	void AddGlobalBuffs(IBuff[] newBuffs);
	void ReplaceGlobalBuffs(IBuff[] newBuffs);
	void RemoveGlobalBuffs();
}
