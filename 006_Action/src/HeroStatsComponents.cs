using Base.Card;
using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Hero attack value
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class AttackValueComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// quickAttack and slowAttack are two independent flags, not one enum, so nothing here stops
    /// both from being set.
    /// </summary>
    public int value;
    public AttackType attackType;
    public bool quickAttack;
    public bool slowAttack;
}

/// <summary>
/// Hero attack value modifier
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class AttackValueModifierComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Kept in a component separate from AttackValue, so a modifier can be added or removed without
    /// touching the base value.
    /// </summary>
    public int modifier;
}

/// <summary>
/// Final attack value during current turn.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class FinalAttackValueComponent : IComponent
{
    /// <summary>
    /// Carries the same fields as AttackValue but is not IPersistableComponent. The summary scopes
    /// it to the current turn.
    /// </summary>
    public int value;
    public AttackType attackType;
    public bool quickAttack;
    public bool slowAttack;
}

/// <summary>
/// Hero defense value
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class DefenseValueComponent : IComponent, IPersistableComponent
{
    public int value;
}

/// <summary>
/// Hero defense value modifier
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class DefenseValueModifierComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Separate from DefenseValue in the same way the attack modifier is separate from AttackValue.
    /// </summary>
    public int modifier;
}

/// <summary>
/// Final defence value during current turn.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class FinalDefenseValueComponent : IComponent
{
    /// <summary>
    /// Not IPersistableComponent, unlike DefenseValue and its modifier. The summary scopes it to
    /// the current turn.
    /// </summary>
    public int value;
}

/// <summary>
/// Final target towards which the spells should be targeted,
/// including boosts from trinkets.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class FinalSpellTargetComponent : IComponent
{
    public SpellTarget spellTarget;
    /// <summary>
    /// quickCast and slowCast are independent flags, in parallel with quickAttack and slowAttack on
    /// the attack components.
    /// </summary>
    public bool quickCast;
    public bool slowCast;
}

/// <summary>
/// Hero channelling value (see spell net)
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class ChannellingComponent : IComponent, IPersistableComponent
{
    public int value;
}

/// <summary>
/// Teleport ability counter
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
public sealed class TeleportCounterComponent : IComponent, IPersistableComponent
{
    public int value;
}

/// <summary>
/// Component to keep track of ongoing room's stats
/// </summary>
[Game]
[Sim]
public sealed class HeroRoomStateComponent : IComponent, IPersistableComponent
{
    public HeroRoomState state;
}

/// <summary>
/// A one-time component to override the next mezzanine number for the current hero.
/// </summary>
[Game]
[Sim]
public sealed class ForcedNextMezzanineNumberComponent : IComponent
{
    /// <summary>
    /// One-time per the summary, and not IPersistableComponent, so it does not persist alongside
    /// the hero's other stats.
    /// </summary>
    public int nextMezzanineNumber;
}
