/*
 * Game-only component describing one card move: its kind, start and end states, the interpolation
 * that turns ticks into progress, and the tick it started on; events fire when it is added and
 * when it is removed.
 */
using Godot;
using Entitas.CodeGeneration.Attributes;

[Game]
[Event(EventTarget.Self)]
[Event(EventTarget.Self, EventType.Removed)]
public class CardMoveComponent : Entitas.IComponent {
    public enum MoveName {
        MoveOnBoard,
        MoveOffBoard,
        MoveToBoard,
        Flip,
        Unflip,
        Combat,
        PreCombat,
        Teleport,
        Reposition
    }

    public MoveState Start;
    public MoveState End;
    public IInterpolation Inter;
    public MoveName Name;
    public int StartTick;
}
