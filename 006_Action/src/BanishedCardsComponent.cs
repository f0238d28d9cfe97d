/*
 * Singleton component in the Game and Sim contexts that holds banished card IDs; it starts as an
 * empty array, never null.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Card;

[Game, Sim, Unique]
public sealed class BanishedCardsComponent : IComponent, IPersistableComponent {
    public CardDataID[] cards = new CardDataID[0];
}
