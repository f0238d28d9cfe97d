/*
 * Lets an entity hold, replace or drop dungeon-run statistics of type DungeonRunStatsV1, and check
 * whether it has them.
 */
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IDungeonRunStatsEntity{
	DungeonRunStatsComponent dungeonRunStats { get; }
	bool hasDungeonRunStats { get; }

	void AddDungeonRunStats(DungeonRunStatsV1 newValue);
	void ReplaceDungeonRunStats(DungeonRunStatsV1 newValue);
	void RemoveDungeonRunStats();
}
