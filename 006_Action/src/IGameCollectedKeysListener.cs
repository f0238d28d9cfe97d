/*
 * Game-entity callback receiving the integer collected keys value.
 */
using Godot;

public partial interface IGameCollectedKeysListener {
	void OnCollectedKeys(GameEntity entity, int value);
}
