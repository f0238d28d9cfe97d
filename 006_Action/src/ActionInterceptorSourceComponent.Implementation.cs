/// <summary>
/// Persistable interceptor array that ActionExecutor may run after finished actions.
/// </summary>
[Game]
[Sim]
public sealed class ActionInterceptorSourceComponent : Entitas.IComponent, IPersistableComponent {
    public IActionInterceptor[] Interceptors = new IActionInterceptor[] { };
}
