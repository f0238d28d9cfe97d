/*
 * Game component holding one integer counter value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class DepthCounterComponent : IComponent
{
    public int value;
}
