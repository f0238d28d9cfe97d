/*
 * Callback receiving a game entity and a Godot Quat rotation.
 */
using Godot;

public interface IRotationListener {
	void OnRotation(GameEntity entity, Quat value);
}
