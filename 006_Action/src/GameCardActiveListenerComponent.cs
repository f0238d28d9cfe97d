/*
 * Entitas listener component holding the IGameCardActiveListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameCardActiveListenerComponent : IComponent {

    public List<IGameCardActiveListener> value;
}
