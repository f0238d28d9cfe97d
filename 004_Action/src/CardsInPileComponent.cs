/*
 * Entity IDs of cards in a pile, starting as an empty array.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Any)]
public sealed class CardsInPileComponent : IComponent, IPersistableComponent {
    public EntityID[] CardEntityIDs = new EntityID[0];
}
