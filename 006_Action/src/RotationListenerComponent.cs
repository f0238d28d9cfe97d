/*
 * Entitas listener component holding the IRotationListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class RotationListenerComponent : IComponent {

    public List<IRotationListener> value;
}
