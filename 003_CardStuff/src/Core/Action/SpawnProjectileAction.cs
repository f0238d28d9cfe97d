/*
 * Launches a visual projectile between two screen points and waits for it to finish, but only on
 * the real game context with visuals enabled. The points can be passed in directly or read from
 * two game entities' positions when the action is constructed. ProjectileUtils builds the
 * projectile entity with its direction and distance, and the wait ends once the entity no longer
 * has a projectile component.
 */
using System;
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using Godot;

namespace Core.Action
{
    public class SpawnProjectileAction : SimpleAction
    {
        private readonly ProjectileType type;
        private readonly Vector2 start;
        private readonly Vector2 target;

        public SpawnProjectileAction(ProjectileType type, Vector2 start, Vector2 target)
        {
            this.type = type;
            this.start = start;
            this.target = target;
        }
        
        public SpawnProjectileAction(ProjectileType type, IGameOrSimEntity start, IGameOrSimEntity target)
        {
            this.type = type;
            // Both arguments must be GameEntity instances with a position, otherwise the cast
            // gives null and the access throws. Vector2 is a struct, so the positions are copied
            // here and later movement of either entity does not change the path.
            this.start = (start as GameEntity).position.value;
            this.target = (target as GameEntity).position.value;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var gameContext = context.GameOrSimContext as GameContext;
            if (gameContext != null && context.Visual)
            {
                var projectile = ProjectileUtils.CreateProjectile(type, start,
                    target, gameContext);
                
                yield return ProjectileUtils.WaitUntilFinished(projectile);
            }
        }
    }

    public static class ProjectileUtils
    {
        public static GameEntity CreateProjectile(ProjectileType type, Vector2 start,
            Vector2 target, GameContext gc)
        {
            var entity = gc.CreateEntity();
            var totalDistance = start.DistanceTo(target);
            var direction = (target - start).Normalized();
            // Start equal to target gives a distance of 0. Distance is then set to 1 and direction
            // to the right, so the stored direction is never taken from a zero-length difference.
            if (totalDistance <= 0)
            {
                totalDistance = 1;
                direction = new Vector2(1, 0);
            }
            entity.AddProjectile(type, start, target, direction, totalDistance);
            entity.AddProjectileMovement(0);
            entity.AddPosition(start);
            return entity;
        }

        public static IActionData WaitUntilFinished(GameEntity projectile)
        {
            // Finishes once the projectile component has been removed from the entity.
            return new DelayUntilAction(() => !projectile.hasProjectile);
        }
    }
}
