/*
 * Persistable component that stores a single BoardDirection for its entity.
 */
using Base.Board;

[Game]
[Sim]
public sealed class TelegraphedMoveComponent : Entitas.IComponent, IPersistableComponent {
    public BoardDirection direction;
}
