/*
 * Entitas listener component holding the IGameCardAreaListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameCardAreaListenerComponent : IComponent {

    public List<IGameCardAreaListener> value;
}
