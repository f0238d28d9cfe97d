/// <summary>
/// Game-only float fraction that starts at zero.
/// </summary>
[Game]
public class CardMoveFractionComponent : Entitas.IComponent {
    public float fraction = 0f;
}
