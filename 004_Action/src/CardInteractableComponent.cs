/*
 * Holds a via path of board locations and whether it is by teleport.
 */
using Base.Board;
using Entitas;

[Game]
[Sim]
public sealed class CardInteractableComponent : IComponent {
    public BoardLocation[] via;
    public bool byTeleport;
}
