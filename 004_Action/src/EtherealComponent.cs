/*
 * Data-less, persistable marker component for the Game and Sim contexts.
 */
using Entitas;

[Game]
[Sim]
public sealed class EtherealComponent : IComponent, IPersistableComponent {
}
