/*
 * Simulation-entity callback for card activation, with a flag for including the wiggle.
 */
using Base;

public partial interface ISimCardActiveListener {
	void OnCardActive(SimEntity entity, bool includingWiggle);
}
