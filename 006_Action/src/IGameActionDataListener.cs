/*
 * Game-entity callback receiving action data, context, requested queue and parallel flag.
 */
using Action;

public partial interface IGameActionDataListener {
	void OnActionData(GameEntity entity, IActionData data, IGameOrSimContext context, ActionQueueName requestedQueue, bool addAsParallel);
}
