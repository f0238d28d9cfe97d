/*
 * Lets an entity hold, replace or drop room stats: prop, dungeon and hero counts.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IRoomStatsEntity{
	RoomStatsComponent roomStats { get; }
	bool hasRoomStats { get; }

	void AddRoomStats(int newNumProps, int newNumDungeon, int newNumHero);
	void ReplaceRoomStats(int newNumProps, int newNumDungeon, int newNumHero);
	void RemoveRoomStats();
}
