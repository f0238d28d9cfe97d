using Entitas;

/// <summary>
/// The entity is sleeping.
/// </summary>
[Game]
[Sim]
public sealed class SleepingComponent : IComponent, IPersistableComponent
{
    public int value;
}

/// <summary>
/// Container for Stealth counter and state.
/// </summary>
[Game]
[Sim]
public sealed class StealthComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// A single int carries both the counter and the state named in the summary. There is no
    /// separate flag.
    /// </summary>
    public int value;
}

/// <summary>
/// Container for Poison counter and state.
/// </summary>
[Game]
[Sim]
public sealed class PoisonComponent : IComponent, IPersistableComponent
{
    public int value;
}
