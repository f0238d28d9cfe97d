/*
 * Two listener contracts, each called with a game entity and a set of animation triggers.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IAnimationTriggerListener
{
    void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers);
}

public interface IAnyAnimationTriggerListener
{
    void OnAnyAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers);
}
