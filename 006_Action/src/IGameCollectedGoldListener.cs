/*
 * Game-entity callback receiving the integer collected gold value.
 */
using Godot;

public partial interface IGameCollectedGoldListener {
	void OnCollectedGold(GameEntity entity, int value);
}
