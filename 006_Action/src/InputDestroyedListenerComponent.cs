/*
 * Entitas listener component holding the IInputDestroyedListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class InputDestroyedListenerComponent : IComponent {

    public List<IInputDestroyedListener> value;
}
