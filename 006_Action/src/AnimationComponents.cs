using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class AnimationTriggerListenerComponent : IComponent
{
    public List<IAnimationTriggerListener> listeners;
}

/// <summary>
/// Receives the triggers fired for its own entity as a set.
/// </summary>
public interface IAnimationTriggerListener
{
    void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers);
}

/// <summary>
/// Meaning this entity will receive ALL animation triggers no matter which entity is holding the listeners.
/// </summary>
[GameState]
public class AnyAnimationTriggerListenerComponent : IComponent
{
    public List<IAnyAnimationTriggerListener> listeners;
}

public interface IAnyAnimationTriggerListener
{
    void OnAnyAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers);
}
