/*
 * Component holding one bool flag, which raises entity events both when added and when removed.
 */
using Base.Card;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Self)]
[Event(EventTarget.Self, EventType.Removed)]
public sealed class CardActiveComponent : Entitas.IComponent {
    public bool includingWiggle;
}
