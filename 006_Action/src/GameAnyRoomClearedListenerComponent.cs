/*
 * Entitas listener component holding the IGameAnyRoomClearedListener objects attached to one
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameAnyRoomClearedListenerComponent : IComponent {

    public List<IGameAnyRoomClearedListener> value;
}
