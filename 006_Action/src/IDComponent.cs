/*
 * ID component shared by the Game, Sim and Input contexts, with a primary index so each value
 * finds one entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game, Sim, Input]
public class IDComponent : IComponent, IPersistableComponent {
    [PrimaryEntityIndex]
    public EntityID value;
}
