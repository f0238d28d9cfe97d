/*
 * Entitas listener component holding the IGameAttackValueListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameAttackValueListenerComponent : IComponent {

    public List<IGameAttackValueListener> value;
}
