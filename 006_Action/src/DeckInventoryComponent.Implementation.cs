/*
 * Persistable pair of strings holding a heroClass and a deckID.
 */
using Base.Card;

[Game]
[Sim]
public sealed class DeckInventoryComponent : Entitas.IComponent, IPersistableComponent {
    public string heroClass;
    public string deckID;
}
