/*
 * Glow styles for a card: attack, move over, or interact.
 */
namespace Core.Card
{
    public enum CardGlowType
    {
        Attack,
        MoveOver,
        Interact,
    }
}
