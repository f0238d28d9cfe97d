/// <summary>
/// Persistable component that stores one text string on an entity.
/// </summary>
[Game]
[Sim]
public sealed class InscriptionComponent : Entitas.IComponent, IPersistableComponent {
    public string text;
}
