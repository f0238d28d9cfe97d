/*
 * Entitas listener component holding the IPositionListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class PositionListenerComponent : IComponent {

    public List<IPositionListener> value;
}
