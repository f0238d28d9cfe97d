/*
 * AI-moved cards expose which movement pattern they follow.
 */
using Base.Board;

namespace Core.Card
{
    public interface IAIMovingCardBehavior
    {
	    MovementType MovementType { get; }
    }
}
