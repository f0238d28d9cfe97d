/*
 * Game-entity callback receiving current health and its maximum.
 */
using Godot;

public partial interface IGameHealthListener {
	void OnHealth(GameEntity entity, int value, int max);
}
