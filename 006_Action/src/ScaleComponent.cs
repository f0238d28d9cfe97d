/*
 * Game-context scale stored as a single float, raising events on its own entity when replaced.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Event(EventTarget.Self)]
public sealed class ScaleComponent : IComponent {
    public float value;
}
