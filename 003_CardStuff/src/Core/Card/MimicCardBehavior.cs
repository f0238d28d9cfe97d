/*
 * A monster with 10 health, 3 attack and no defense that, once destroyed, creates an emerald20
 * card at its last board location. If it had no location, nothing is created. GetRelatedCards
 * names the same emerald20 card.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Monster that leaves 20 Emeralds where it is defeated.
    /// </summary>
    public class MimicCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Defeated[/b]: place [b]20 Emeralds[/b] on this spot";
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("emerald20");
        }

        public override IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
        {
            if (lastBoardLocation != null)
                yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20"), lastBoardLocation.Value, true);
        }
    }
}
