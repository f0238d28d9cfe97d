/*
 * Animates a single key. Collecting flies a KeyCollect projectile from a start point to the key
 * indicator, and spending flies the same projectile type from that indicator to a target. Outside
 * a GameContext neither action does anything.
 */
using System.Collections.Generic;
using Action;
using Base;
using Core;
using Core.Action;
using Core.Service;
using Godot;

namespace CardStuff.Action
{
    public class AnimatedCollectKeyAction : SimpleAction
    {
        private readonly Vector2 startPosition;

        public AnimatedCollectKeyAction(Vector2 startPosition)
        {
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var p = ProjectileUtils.CreateProjectile(ProjectileType.KeyCollect,
                    startPosition, global::Base.Utils.ScreenPositionUtils.CalculateKeyIndicatorPositionScreen(), 
                    context.GameOrSimContext as GameContext);
                // The wait is pushed onto the StackAlways queue immediately instead of being
                // yielded, so Act completes without returning anything.
                ActionService.AddAction(gc, ProjectileUtils.WaitUntilFinished(p), ActionQueueName.StackAlways, immediate: true);
            }

            yield break;
        }
    }
    
    public class AnimateSpendKeyAction : SimpleAction
    {
        private readonly Vector2 targetPosition;

        public AnimateSpendKeyAction(Vector2 targetPosition)
        {
            this.targetPosition = targetPosition;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var p = ProjectileUtils.CreateProjectile(ProjectileType.KeyCollect,
                    global::Base.Utils.ScreenPositionUtils.CalculateKeyIndicatorPositionScreen(), targetPosition, 
                    context.GameOrSimContext as GameContext);
                // Here the wait is yielded from Act rather than queued through ActionService, and
                // no projectile is created outside a GameContext.
                yield return ProjectileUtils.WaitUntilFinished(p);
            }
        }
    }
}
