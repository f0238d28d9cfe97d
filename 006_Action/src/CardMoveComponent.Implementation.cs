using Godot;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Movement between two states; StartTick and Inter give the progress for any later tick.
/// </summary>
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
        Reposition,
        Discard, Board, FromCurPosition, PushFront, PushBack, Walking, ReverseWalking, JumpWalking, Place, Move, Linear, ActiveCardLeft, ActiveCardRight, FlyingTo, FlyingOut, MeleeAttackTelegraph, MeleeAttackMain, None, VisualHeroAttack, VisualHeroAttackPre, FlipUp, FlipDown, FromDeckPile, OutToBoard, RepositionOnBoard, BoardLocation, Flying
    }

    public MoveState Start;
    public MoveState End;
    public IInterpolation Inter;
    public MoveName Name;
    public int StartTick;
}
