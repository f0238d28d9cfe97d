/*
 * Data-less, persistable marker component in Game and Sim contexts.
 */
using Entitas;

[Game]
[Sim]
public sealed class TemporaryComponent : IComponent, IPersistableComponent {
}
