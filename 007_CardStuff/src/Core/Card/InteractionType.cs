/*
 * How the hero interacts with a card, exposed via ICardBehavior.InteractionType.
 */
namespace Core.Card
{
    public enum InteractionType
    {
        Attack, Collect, Move, Cast, Activate, Talk, None
    }
}
