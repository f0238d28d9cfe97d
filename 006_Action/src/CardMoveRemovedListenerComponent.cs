/*
 * Entitas listener component holding the ICardMoveRemovedListener objects attached to one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;

[DontGenerate(false)]
public sealed class CardMoveRemovedListenerComponent : IComponent {

    public List<ICardMoveRemovedListener> value;
}
