/*
 * Data-less marker component shared by the Game and Sim contexts.
 */
using Entitas;

[Game]
[Sim]
public sealed class CardPileComponent : IComponent, IPersistableComponent {
}
