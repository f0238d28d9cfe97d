/*
 * Stores a hero class string and a deck ID string for an entity.
 */
using Entitas;

[Game]
[Sim]
public sealed class DeckInventoryComponent : IComponent, IPersistableComponent {
    public string heroClass;
    public string deckID;
}
