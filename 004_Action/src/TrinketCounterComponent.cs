/*
 * Stores an integer counter for an entity; persistable in Game and Sim.
 */
using Entitas;

[Game]
[Sim]
public sealed class TrinketCounterComponent : IComponent, IPersistableComponent {
    public int counter;
}
