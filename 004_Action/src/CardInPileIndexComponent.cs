/*
 * Position in its pile; ActionExecutor divides it by 9999 when ordering interceptors.
 */
using Entitas;

[Game]
[Sim]
public sealed class CardInPileIndexComponent : IComponent, IPersistableComponent {
    public int index;
}
