/*
 * Entitas listener component holding the IGameCardActiveRemovedListener objects attached to one
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameCardActiveRemovedListenerComponent : IComponent {

    public List<IGameCardActiveRemovedListener> value;
}
