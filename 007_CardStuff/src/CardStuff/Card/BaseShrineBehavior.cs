/*
 * Declares an empty abstract base for shrine cards, inheriting all contraption behavior unchanged.
 */
namespace CardStuff.Card
{
    public abstract class BaseShrineBehavior : BasicContraptionCardBehavior
    {
    }
}
