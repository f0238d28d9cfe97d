/*
 * Spawns a visual projectile entity between two screen points and waits until it is done. Act does
 * nothing outside the game context. CreateProjectile sets up the projectile, direction, distance,
 * movement and position components. WaitUntilFinished then blocks until the projectile component
 * is removed.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using Entitas;
using Godot;

namespace Core.Action;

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

    /// <summary>
    /// Both entities must be game entities with a position component, because this constructor
    /// casts and reads positions.
    /// </summary>
    public SpawnProjectileAction(ProjectileType type, IGameOrSimEntity start, IGameOrSimEntity target)
    {
        this.type = type;
        this.start = ((GameEntity) start).position.value;
        this.target = ((GameEntity) target).position.value;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        if (context.GameOrSimContext is GameContext gc)
        {
            var projectile = ProjectileUtils.CreateProjectile(type, start, target, gc);
            yield return ProjectileUtils.WaitUntilFinished(projectile);
        }
    }
}

public static class ProjectileUtils
{
    public static GameEntity CreateProjectile(ProjectileType type, Vector2 start, Vector2 target, GameContext gc)
    {
        var projectile = gc.CreateEntity();
        var distance = start.DistanceTo(target);
        var direction = (target - start).Normalized();
        // When start equals target, the distance is clamped to 1 and the direction defaults to +x,
        // so the projectile still gets a usable unit direction.
        if (distance <= 0)
        {
            distance = 1;
            direction = new Vector2(1, 0);
        }

        projectile.AddProjectile(type, start, target, direction, distance);
        // Movement starts at 0 and the position starts at the start point.
        projectile.AddProjectileMovement(0);
        projectile.AddPosition(start);
        
        return projectile;
    }
    
    public static IActionData WaitUntilFinished(GameEntity projectile)
    {
        // The projectile's own data is never checked here; the wait ends only when the projectile
        // component disappears.
        return new DelayUntilAction(() => !projectile.hasProjectile);
    }
}
