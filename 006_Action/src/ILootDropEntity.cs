/*
 * Lets an entity hold, replace or drop a loot drop: trinket flag, seed offset, seal-of-fate flag.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ILootDropEntity{
	LootDropComponent lootDrop { get; }
	bool hasLootDrop { get; }

	void AddLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate);
	void ReplaceLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate);
	void RemoveLootDrop();
}
