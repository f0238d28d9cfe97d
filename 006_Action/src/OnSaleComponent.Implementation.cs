/// <summary>
/// Fieldless marker component in Game and Sim, without IPersistableComponent.
/// </summary>
[Game]
[Sim]
public sealed class OnSaleComponent : Entitas.IComponent {
}
