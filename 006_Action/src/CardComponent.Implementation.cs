/*
 * Persistable component that links an entity to a CardDataID value.
 */
using Base.Card;

[Game]
[Sim]
public sealed class CardComponent : Entitas.IComponent, IPersistableComponent {
    public CardDataID data;
}
