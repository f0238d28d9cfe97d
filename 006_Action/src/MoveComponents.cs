/*
 * Card-move listeners: one gets start and end states, interpolation, move name and start tick; the
 * other gets removal.
 */
using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ICardMoveListener
{
    void OnCardMove(GameEntity entity, MoveState start, MoveState end, IInterpolation inter, CardMoveComponent.MoveName name, int startTick);
}

public interface ICardMoveRemovedListener
{
    void OnCardMoveRemoved(GameEntity entity);
}
