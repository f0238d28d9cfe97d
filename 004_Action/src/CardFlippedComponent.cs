/*
 * Data-less marker component, present or absent, in Game and Sim contexts.
 */
using Entitas;

[Game]
[Sim]
public sealed class CardFlippedComponent : IComponent, IPersistableComponent {
}
