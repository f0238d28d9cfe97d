/*
 * Animates a key projectile to or from the key indicators. Collecting flies from a start point to
 * the key indicator and is pushed onto the ExtraProjectiles queue, so the action finishes without
 * waiting. Spending flies from the key or winged-key indicator to a target and yields the wait, so
 * the caller holds until the key lands.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Utils;
using Core.Action;
using Godot;

namespace CardStuff.Action
{
    public class AnimatedCollectKeyAction : SimpleAction {
        private readonly Vector2 startPosition;

        public AnimatedCollectKeyAction(Vector2 startPosition) {
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext g) {
                GameEntity projectile = ProjectileUtils.CreateProjectile(ProjectileType.Key, this.startPosition, ScreenPositionUtils.CalculateKeyIndicatorPositionScreen(), context.GameOrSimContext as GameContext);
                // Queued instead of yielded, so gameplay moves on while the key is still flying.
                ActionService.AddAction(g, g, ProjectileUtils.WaitUntilFinished(projectile), ActionQueueName.ExtraProjectiles);
            }

            yield break;
        }
    }

    public class AnimateSpendKeyAction : SimpleAction {
        private readonly Vector2 targetPosition;

        public AnimateSpendKeyAction(Vector2 targetPosition) {
            this.targetPosition = targetPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            // Outside a GameContext nothing is created or yielded.
            if (context.GameOrSimContext is GameContext) {
                GameEntity projectile = ProjectileUtils.CreateProjectile(ProjectileType.Key, ScreenPositionUtils.CalculateKeyIndicatorPositionScreen(), this.targetPosition, context.GameOrSimContext as GameContext);

                yield return ProjectileUtils.WaitUntilFinished(projectile);
            }
        }
    }

    public class AnimateSpendWingedKeyAction : SimpleAction {
        private readonly Vector2 targetPosition;
        private readonly ProjectileType type;

        public AnimateSpendWingedKeyAction(Vector2 targetPosition, ProjectileType type) {
            this.targetPosition = targetPosition;
            this.type = type;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            // Unlike the other spend action, this one has no context check, and the caller chooses
            // the projectile type.
            GameEntity projectile = ProjectileUtils.CreateProjectile(this.type, ScreenPositionUtils.CalculateWingedKeyIndicatorPositionScreen(), this.targetPosition, context.GameOrSimContext as GameContext);

            yield return ProjectileUtils.WaitUntilFinished(projectile);
        }
    }
}
