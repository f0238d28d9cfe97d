/*
 * Simulation-entity callback for removed card-active state, receiving only the entity.
 */
using Base;

public partial interface ISimCardActiveRemovedListener {
	void OnCardActiveRemoved(SimEntity entity);
}
