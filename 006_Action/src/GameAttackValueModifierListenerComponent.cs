/*
 * Entitas listener component holding the IGameAttackValueModifierListener objects attached to one
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class GameAttackValueModifierListenerComponent : IComponent {

    public List<IGameAttackValueModifierListener> value;
}
