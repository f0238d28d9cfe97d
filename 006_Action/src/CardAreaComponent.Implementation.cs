/*
 * Persistable card area, indexed by value; ActionExecutor uses it to rank interceptors.
 */
using Base.Card;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Self)]
public sealed class CardAreaComponent : Entitas.IComponent, IPersistableComponent {
    [Entitas.CodeGeneration.Attributes.EntityIndex]
    public CardArea Area;
}
