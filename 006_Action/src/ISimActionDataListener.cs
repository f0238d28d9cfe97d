/*
 * Simulation-entity callback receiving action data, context, requested queue and parallel flag.
 */
using Action;

public partial interface ISimActionDataListener {
	void OnActionData(SimEntity entity, IActionData data, IGameOrSimContext context, ActionQueueName requestedQueue, bool addAsParallel);
} 
