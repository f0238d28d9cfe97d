/*
 * Game component with one integer value, tagged with three project attributes.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[SimEvent]
[GameState]
[PlayerSingletonComponent]
public class CollectedKeysComponent : IComponent
{
    public int value;
}
