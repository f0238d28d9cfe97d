/*
 * Game-entity callback receiving an integer defense value modifier.
 */
using Godot;

public partial interface IGameDefenseValueModifierListener {
	void OnDefenseValueModifier(GameEntity entity, int modifier);
}
