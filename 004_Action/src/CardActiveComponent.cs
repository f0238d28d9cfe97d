/*
 * Flag component with a wiggle option; listeners hear both its addition and removal.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Event(EventTarget.Any)]
[Event(EventTarget.Any, EventType.Removed, priority: 0)]
public sealed class CardActiveComponent : IComponent {
    public bool includingWiggle;
}
