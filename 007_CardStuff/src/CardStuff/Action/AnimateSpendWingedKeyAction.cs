/*
 * Plays a one-off projectile animation from the winged key indicator's screen position to a given
 * target, and holds the action sequence until that projectile finishes.
 */
using System.Collections.Generic;
using Action;
using Base.Utils;
using CardStuff.Utils;
using Core.Action;
using Godot;

namespace CardStuff.Action
{
    public class AnimateSpendWingedKeyAction: SimpleAction
    {
        private readonly Vector2 targetPosition;
        private readonly ProjectileType type;

        public AnimateSpendWingedKeyAction(Vector2 targetPosition, ProjectileType type)
        {
            this.targetPosition = targetPosition;
            this.type = type;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // The context is cast with as, so outside a GameContext the call receives null in its
            // place.
            var projectile = ProjectileUtils.CreateProjectile(type,
                ScreenPositionUtils.CalculateWingedKeyIndicatorPositionScreen(),
                targetPosition, context.GameOrSimContext as GameContext);
            
            yield return ProjectileUtils.WaitUntilFinished(projectile);
        }
    }
}
