/*
 * Entitas listener component holding the IAnimationTriggerListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class AnimationTriggerListenerComponent : IComponent {

    public List<IAnimationTriggerListener> value;
}
