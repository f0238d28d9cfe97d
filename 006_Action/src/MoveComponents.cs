using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class CardMoveComponent : IComponent
{
    public enum MoveName
    {
        // a smooth move across the board
        BoardTravel,

        // a teleport move along the board
        BoardJump,
    }
    
    /// <summary>
    /// The move goes from start to end along interp and is done at moveDoneTick.
    /// </summary>
    public MoveState start;
    public MoveState end;
    public IInterpolation interp;
    public int moveDoneTick;
    /// <summary>
    /// Selects a smooth board travel or a jump.
    /// </summary>
    public MoveName name;
}

[Game]
public class CardMoveListenerComponent : IComponent
{
    public ICardMoveListener[] listeners;
}

[Game]
public class CardMoveRemovedListenerComponent : IComponent
{
    public ICardMoveRemovedListener[] listeners;
}

public interface ICardMoveListener
{
    /// <summary>
    /// startTick is passed together with the start and end states of the move.
    /// </summary>
    void OnCardMove(GameEntity entity, MoveState start, MoveState end, IInterpolation inter, CardMoveComponent.MoveName name, int startTick);
}

public interface ICardMoveRemovedListener
{
    void OnCardMoveRemoved(GameEntity entity);
}
