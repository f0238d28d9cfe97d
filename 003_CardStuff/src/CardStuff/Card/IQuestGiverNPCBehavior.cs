/*
 * Quest-giver NPC cards supply an English introduction text.
 */
using Core.Card;

namespace CardStuff.Card
{
    public interface IQuestGiverNPCBehavior : ICardBehavior
    {
        string GetIntroTextEN();
    }
}
