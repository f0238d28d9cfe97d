/*
 * Entitas listener component holding the IScaleListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class ScaleListenerComponent : IComponent {

    public List<IScaleListener> value;
}
