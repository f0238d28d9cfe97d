/*
 * Game-entity callback receiving dungeon-run statistics as DungeonRunStatsV1.
 */
using Godot;

public partial interface IGameDungeonRunStatsListener {
	void OnDungeonRunStats(GameEntity entity, Base.Utils.DungeonRunStatsV1 value);
}
