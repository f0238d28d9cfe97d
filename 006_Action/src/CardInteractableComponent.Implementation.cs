/*
 * Stores a via array of board locations plus a teleport flag.
 */
using Base.Board;

[Game]
[Sim]
public sealed class CardInteractableComponent : Entitas.IComponent {
    public BoardLocation[] via;
    public bool byTeleport;
}
