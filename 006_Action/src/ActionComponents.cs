using Action;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class ActionDataComponent : IComponent
{
    /// <summary>
    /// The action and the queue it was asked for; addAsParallel selects parallel addition.
    /// </summary>
    public IActionData data;
    public IGameOrSimContext context;
    public ActionQueueName requestedQueue;
    public bool addAsParallel;
}

[Game]
public class ActionExecutorComponent : IComponent
{
    public ActionExecutor executor;
    public ActionQueueName queueName;
}

/// <summary>
/// Hook that can filter actions before they run and add actions after they end.
/// </summary>
public interface IActionInterceptor
{
    bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context);
    /// <summary>
    /// The returned actions are produced by the interceptor once an action ends.
    /// </summary>
    System.Collections.Generic.IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context);
}

[Game]
public class ActionInterceptorSourceComponent : IComponent
{
    public IActionInterceptor[] interceptors;
}
