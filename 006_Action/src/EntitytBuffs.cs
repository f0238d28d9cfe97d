using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

/// <summary>
/// Previous board location of the entity, if any. Null if the entity
/// was recently created.
/// </summary>
[Game]
[Sim]
public sealed class PreviousBoardLocationComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Persisted together with the entity. The summary leaves location null for a newly created
    /// entity, so readers need a null check.
    /// </summary>
    public BoardLocation location;
}

/// <summary>
/// Symbolizes an entity being sticky, with an optional offset.
/// </summary>
[Game]
[Sim]
public sealed class StickyOffsetComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The summary calls the offset optional, so having this component at all marks stickiness,
    /// whatever the offset value.
    /// </summary>
    public int offset;
}

/// <summary>
/// Symbolizes an enemy entity.
/// </summary>
[Game]
[Sim]
public sealed class EnemyComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Symbolizes a boss entity; dungeon end technically.
/// </summary>
[Game]
[Sim]
public sealed class BossComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Symbolizes which phase the boss is in.
/// </summary>
[Game]
[Sim]
public sealed class BossPhaseComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// A plain int phase on the boss entity. It reads 0 until assigned.
    /// </summary>
    public int phase;
}

/// <summary>
/// Symbolizes the immunity of the boss towards being attacked
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class BossImmunityComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Symbolizes that the entity has attacked this turn already.
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class AttackedThisTurnComponent : IComponent
{
}

/// <summary>
/// Symbolizes that the entity has been the target of an attack this turn already
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class BeenAttackedThisTurnComponent : IComponent
{
}

/// <summary>
/// Symbolizes that the entity has moved this turn already, either by tick reaching 0 or some other means.
/// </summary>
[Game]
[Sim]
public sealed class MovedThisTurnComponent : IComponent
{
}

/// <summary>
/// Symbolizes that the entity is attacking with a weapon.
/// </summary>
[Game]
[Sim]
public sealed class AttackingWithWeaponComponent : IComponent
{
    /// <summary>
    /// Refers to the weapon by EntityID. Not persistable, since it only describes an attack in
    /// progress.
    /// </summary>
    public EntityID withWeapon;
}

/// <summary>
/// Component to refer to the upwards shield if exists.
/// </summary>
[Game]
[Sim]
public sealed class SoaringShieldReferenceComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Persisted, and refers to the shield by EntityID rather than holding the entity itself.
    /// </summary>
    public EntityID shield;
}

/// <summary>
/// Component for projectiles that need to tween from one location to another (e.g. an arrow flying).
/// </summary>
[Game]
public sealed class ProjectileMovementComponent : IComponent
{
    /// <summary>
    /// Game-only, so projectile tweening exists only in the game context and never in the
    /// simulation.
    /// </summary>
    public float targetApproach;
}
