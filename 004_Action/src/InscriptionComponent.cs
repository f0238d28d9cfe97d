/*
 * Holds a text string for an entity in Game and Sim.
 */
using Entitas;

[Game]
[Sim]
public sealed class InscriptionComponent : IComponent, IPersistableComponent {
    public string text;
}
