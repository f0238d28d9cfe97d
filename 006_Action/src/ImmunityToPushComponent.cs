/*
 * Fieldless flag component in the Game and Sim contexts, whose generated flag uses the has prefix.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[FlagPrefix("has")]
public sealed class ImmunityToPushComponent : IComponent, IPersistableComponent {
}
