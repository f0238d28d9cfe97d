/*
 * Entitas listener component holding the IGameActionDataListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameActionDataListenerComponent : IComponent {

    public List<IGameActionDataListener> value;
}
