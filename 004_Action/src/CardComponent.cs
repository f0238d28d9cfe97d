/*
 * Links an entity to its card data through a CardDataID.
 */
using Base.Card;
using Entitas;

[Game]
[Sim]
public sealed class CardComponent : IComponent, IPersistableComponent {
    public CardDataID data;
}
