/*
 * Game-context 2D position that raises events on its own entity when it is set.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Godot;

[Game]
[Event(EventTarget.Self)]
public sealed class PositionComponent : IComponent {
    public Vector2 value;
}
