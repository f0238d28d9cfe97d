/*
 * Holds an ActionExecutor, with an entity index on its queue name.
 */
using System;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
public class ActionExecutorComponent : Entitas.IComponent {

    public ActionExecutor Executor;
    [EntityIndex]
    public Action.ActionQueueName QueueName;
}
