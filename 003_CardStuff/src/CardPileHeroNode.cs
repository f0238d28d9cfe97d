/*
 * Hero card pile that places its count indicator on the left.
 */
using Godot;
using Base.Card;
using Base.Utils;

public class CardPileHeroNode : BaseCardPileNode
{
	public CardPileHeroNode()
    {
        indicatorLeftAligned = true;
    }
}
