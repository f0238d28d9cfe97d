/*
 * Describes one running card move: its start and end states, its kind, and the interpolation that
 * turns ticks since StartTick into a fraction. Listeners hear both addition and removal.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Event(EventTarget.Any)]
[Event(EventTarget.Any, EventType.Removed)]
public class CardMoveComponent : IComponent {
    public enum MoveName {
        MoveOnBoard = 0,
        MoveOffBoard = 1,
        MoveToBoard = 2,
        Flip = 3,
        Unflip = 4,
        Combat = 5,
        PreCombat = 6,
        Teleport = 7,
        Reposition = 8,
    }

    public MoveState Start;
    public MoveState End;
    public IInterpolation Inter;
    public MoveName Name;
    public int StartTick;
}
