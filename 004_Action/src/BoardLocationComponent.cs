/*
 * Entity board location, indexed so entities can be looked up by location.
 */
using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Any)]
public sealed class BoardLocationComponent : IComponent, IPersistableComponent {
    [EntityIndex]
    public BoardLocation location;
}
