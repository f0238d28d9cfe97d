/*
 * Card area, indexed so all entities in one area can be queried.
 */
using Base.Card;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Any)]
public sealed class CardAreaComponent : IComponent, IPersistableComponent {
    [EntityIndex]
    public CardArea Area;
}
