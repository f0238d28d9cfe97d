/*
 * Callback receiving a game entity and a single float scale.
 */
using Godot;

public interface IScaleListener {
	void OnScale(GameEntity entity, float value);
}
