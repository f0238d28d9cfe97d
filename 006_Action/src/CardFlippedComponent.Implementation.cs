/// <summary>
/// Fieldless persistable marker component used in Game and Sim entities.
/// </summary>
[Game]
[Sim]
public sealed class CardFlippedComponent : Entitas.IComponent, IPersistableComponent {
}
