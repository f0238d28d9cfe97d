/*
 * Stores a board direction for an entity; persistable in Game and Sim.
 */
using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
public sealed class TelegraphedMoveComponent : IComponent, IPersistableComponent {
    public BoardDirection direction;
}
