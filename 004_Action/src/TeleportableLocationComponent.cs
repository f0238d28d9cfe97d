/*
 * Data-less marker component, not persistable, in Game and Sim contexts.
 */
using Entitas;

[Game]
[Sim]
public sealed class TeleportableLocationComponent : IComponent {
}
