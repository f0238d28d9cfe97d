/*
 * Current fraction of a card move, kept in Game context only.
 */
using Entitas;

[Game]
public class CardMoveFractionComponent : IComponent {
    public float fraction;
}
