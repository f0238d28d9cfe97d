/*
 * Game-entity callback receiving room stats: props, dungeon and hero counts.
 */
using Godot;

public partial interface IGameRoomStatsListener {
	void OnRoomStats(GameEntity entity, int numProps, int numDungeon, int numHero);
}
