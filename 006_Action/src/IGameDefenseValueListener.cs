/*
 * Game-entity callback receiving an integer defense value.
 */
using Godot;

public partial interface IGameDefenseValueListener {
	void OnDefenseValue(GameEntity entity, int value);
}
