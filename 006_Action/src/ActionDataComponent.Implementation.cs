/*
 * Entitas component that bundles an action's data, its context, the requested queue name and a
 * parallel flag, and raises events on its entity.
 */
using System;
using Entitas.CodeGeneration.Attributes;

[Event(EventTarget.Self)]
[Game]
[Sim]
public class ActionDataComponent : Entitas.IComponent {

    public Action.IActionData Data;
    public IGameOrSimContext Context;
    public Action.ActionQueueName RequestedQueue;
    public bool AddAsParallel;
}
