/*
 * Game and Sim component holding current and maximum health, and raising change events on its own
 * entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game, Sim]
[Event(EventTarget.Self)]
public sealed class HealthComponent : IComponent, IPersistableComponent {
    public int value, max;
}
