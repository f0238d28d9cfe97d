/*
 * Entitas listener component holding the IAnyAnimationTriggerListener objects attached to one
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class AnyAnimationTriggerListenerComponent : IComponent {

    public List<IAnyAnimationTriggerListener> value;
}
