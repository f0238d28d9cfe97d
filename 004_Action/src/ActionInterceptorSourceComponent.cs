/*
 * Interceptors held by an entity, sorted and asked by ActionExecutor after finished actions.
 */
using Entitas;

[Game]
[Sim]
public sealed class ActionInterceptorSourceComponent : IComponent, IPersistableComponent {
    public IActionInterceptor[] Interceptors = new IActionInterceptor[0];
}
