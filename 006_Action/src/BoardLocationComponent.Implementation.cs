/*
 * Persistable board position, indexed for lookup by location, which raises an event on its entity
 * when set.
 */
using Base.Board;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Self)]
public sealed class BoardLocationComponent : Entitas.IComponent, IPersistableComponent {
    [Entitas.CodeGeneration.Attributes.EntityIndex]
    public BoardLocation location;
}
