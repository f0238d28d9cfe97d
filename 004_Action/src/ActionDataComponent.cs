/*
 * Holds action data with its context, the requested queue and whether to add it as parallel.
 */
using Action;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Event(EventTarget.Any)]
public class ActionDataComponent : IComponent {
    public IActionData Data;
    public IGameOrSimContext Context;
    public ActionQueueName RequestedQueue;
    public bool AddAsParallel;
}
