/*
 * Game-entity callback receiving an integer teleport counter value.
 */
using Godot;

public partial interface IGameTeleportCounterListener {
	void OnTeleportCounter(GameEntity entity, int value);
}
