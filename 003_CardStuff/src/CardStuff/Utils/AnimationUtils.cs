/*
 * Extension helpers that start a card move on a GameEntity by replacing its move and resetting its
 * move fraction to zero. One helper also returns a DelayUntilAction that holds a sequence until
 * the move ends.
 */
using Action;
using Core.Action;

namespace CardStuff.Utils
{
    public static class AnimationUtils
    {
        /// <summary>
        /// Convenience extension for animating GameEntities.
        /// </summary>
        public static IActionData StartAnimationAndWaitUntilFinished(this GameEntity entity, MoveState start, MoveState end, IInterpolation interpolation, CardMoveComponent.MoveName moveName, long startTick)
        {
            entity.ReplaceCardMove(start, end, interpolation, moveName, (int)startTick);
            entity.ReplaceCardMoveFraction(0);
            // The wait ends when the entity is null, its move component is gone, or its fraction
            // has reached 1, so a move that is removed early does not stall the sequence.
            return new DelayUntilAction(() => entity == null || !entity.hasCardMove || (entity.hasCardMoveFraction && entity.cardMoveFraction.fraction >= 1));
        }
        
        /// <summary>
        /// Convenience extension for animating GameEntities.
        /// </summary>
        public static void StartAnimation(this GameEntity entity, MoveState start, MoveState end, IInterpolation interpolation, CardMoveComponent.MoveName moveName, long startTick)
        {
            entity.ReplaceCardMove(start, end, interpolation, moveName, (int)startTick);
            entity.ReplaceCardMoveFraction(0);
        }

        /// <summary>
        /// Waits on a GameEntity to have a finished move
        /// </summary>
        public static IActionData WaitUntilAnimationFinished(this GameEntity entity)
        {
            // Uses the same completion test as StartAnimationAndWaitUntilFinished, for moves
            // started in some other way.
            return new DelayUntilAction(() => entity == null || !entity.hasCardMove || (entity.hasCardMoveFraction && entity.cardMoveFraction.fraction >= 1));
        }
    }
}
