/// <summary>
/// Persistable integer index that ActionExecutor divides by 9999 for interceptor ordering.
/// </summary>
[Game]
[Sim]
public sealed class CardInPileIndexComponent : Entitas.IComponent, IPersistableComponent {
    public int index;
}
