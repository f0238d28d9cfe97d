/*
 * Extension helpers that start a card move on a game entity and give back actions that wait for it
 * to end. The wait polls until the entity is null, has no move, or its move fraction reaches 1.
 */
using Action;

namespace CardStuff.Utils
{
	public static class AnimationUtils
	{
		public static IActionData StartAnimationAndWaitUntilFinished(this GameEntity entity, MoveState start, MoveState end,
			IInterpolation interpolation, CardMoveComponent.MoveName moveName, int startTick)
		{
			entity.ReplaceCardMove(start, end, interpolation, moveName, startTick);
			// Resetting to 0 keeps a fraction of 1 left over from an earlier move from ending the
			// wait at once.
			entity.ReplaceCardMoveFraction(0f);
			return new DelayUntilAction(
				() => entity == null || !entity.hasCardMove || entity.hasCardMoveFraction && entity.cardMoveFraction.fraction >= 1f);
		}

		public static void StartAnimation(this GameEntity entity, MoveState start, MoveState end,
			IInterpolation interpolation, CardMoveComponent.MoveName moveName, int startTick)
		{
			entity.ReplaceCardMove(start, end, interpolation, moveName, startTick);
			entity.ReplaceCardMoveFraction(0f);
		}
		
		public static IActionData WaitUntilAnimationFinished(this GameEntity entity)
		{
			return new DelayUntilAction(
				() => entity == null || !entity.hasCardMove || entity.hasCardMoveFraction && entity.cardMoveFraction.fraction >= 1f);
		}
	}
}
