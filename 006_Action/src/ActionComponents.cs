/*
 * Interceptor contract: a boolean Prefilter, plus OnEndAction returning further actions, both
 * given the action, entity and context.
 */
using Action;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IActionInterceptor
{
    bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context);
    System.Collections.Generic.IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context);
}
