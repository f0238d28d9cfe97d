/*
 * Simulation-entity callback receiving defeated enemies as card data IDs.
 */
using Base.Card;
using Base.Utils;

public partial interface ISimEnemiesDefeatedListener {
	void OnEnemiesDefeated(SimEntity entity, CardDataID[] enemies);
}
