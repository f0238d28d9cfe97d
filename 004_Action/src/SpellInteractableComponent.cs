/*
 * Data-less marker component, not persistable, for Game and Sim.
 */
using Entitas;

[Game]
[Sim]
public sealed class SpellInteractableComponent : IComponent {
}
