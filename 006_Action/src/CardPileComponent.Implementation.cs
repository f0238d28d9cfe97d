/// <summary>
/// Fieldless persistable marker component for Game and Sim entities.
/// </summary>
[Game]
[Sim]
public sealed class CardPileComponent : Entitas.IComponent, IPersistableComponent {
}
