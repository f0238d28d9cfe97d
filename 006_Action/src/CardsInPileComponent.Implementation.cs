/*
 * Persistable array of card entity IDs, empty by default, with self events.
 */
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Self)]
public sealed class CardsInPileComponent : Entitas.IComponent, IPersistableComponent {
    public EntityID[] CardEntityIDs = new EntityID[] { };
}
