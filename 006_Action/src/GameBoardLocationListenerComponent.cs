/*
 * Entitas listener component holding the IGameBoardLocationListener objects attached to one
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameBoardLocationListenerComponent : IComponent {

    public List<IGameBoardLocationListener> value;
}
