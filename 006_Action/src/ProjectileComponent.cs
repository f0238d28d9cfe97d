/*
 * Game-context data for a projectile: its type, its start and target Vector2 points, and deltaUnit
 * and dist values.
 */
using Entitas;
using Godot;

[Game]
public sealed class ProjectileComponent : IComponent {
    public ProjectileType type;
    public Vector2 start;
    public Vector2 target;
    public Vector2 deltaUnit;
    public float dist;
}
