/*
 * Callback receiving a game entity and a Godot Vector2 position.
 */
using Godot;

public interface IPositionListener {
	void OnPosition(GameEntity entity, Vector2 value);
}
