using Action;
using Entitas;
using Entitas.CodeGeneration.Attributes;

// Indicates the phase-change of a boss.
[Game]
[Event(EventTarget.Self)]
public class BossPhaseComponent : IComponent
{
    /// <summary>
    /// Current phase number; changes are raised as events on this entity.
    /// </summary>
    public int phase;
}
