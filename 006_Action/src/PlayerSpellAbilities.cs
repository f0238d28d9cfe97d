using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Component that indicates potential depth increase after activating a spell
/// </summary>
[Game]
[Sim]
public sealed class DepthCounterComponent : IComponent
{
    /// <summary>
    /// Not IPersistableComponent, unlike the immunity flags in this file. The summary calls the
    /// value a potential depth increase.
    /// </summary>
    public int value;
}

/// <summary>
/// Immunity towards weapon attacks
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class ImmunityToWeaponAttacksComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Immunity towards trinkets
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class ImmunityToTrinketsComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Immunity towards auras
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class ImmunityToAurasComponent : IComponent, IPersistableComponent
{
}

/// <summary>
/// Immunity towards fire
/// </summary>
[Game]
[Sim]
[FlagPrefix("has")]
public sealed class ImmunityToFireComponent : IComponent, IPersistableComponent
{
}
