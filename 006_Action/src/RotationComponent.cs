/*
 * Game-context rotation stored as a quaternion, raising events on its own entity when replaced.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Godot;

[Game]
[Event(EventTarget.Self)]
public sealed class RotationComponent : IComponent {
    public Quat value;
}
