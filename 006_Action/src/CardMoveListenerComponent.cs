/*
 * Entitas listener component holding the ICardMoveListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class CardMoveListenerComponent : IComponent {

    public List<ICardMoveListener> value;
}
