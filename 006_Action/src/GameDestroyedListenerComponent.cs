/*
 * Entitas listener component holding the IGameDestroyedListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameDestroyedListenerComponent : IComponent {

    public List<IGameDestroyedListener> value;
}
