/*
 * Game-entity callback receiving defeated enemies as card data IDs.
 */
using Base.Card;
using Godot;

public partial interface IGameEnemiesDefeatedListener {
	void OnEnemiesDefeated(GameEntity entity, CardDataID[] enemies);
}
