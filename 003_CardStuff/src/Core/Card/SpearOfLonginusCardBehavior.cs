/*
 * A diagonal weapon with a fixed attack value of 12 that quality does not change. Its sticky base
 * of 1 plus the quality modifier gives it extra uses before it drops. Equipping it creates an
 * originalSin card in the draw pile, starting from the hero's location, and permanently adds that
 * card to the deck.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;

namespace Core.Card
{
    public class SpearOfLonginusCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType()
        {
            return AttackType.Diagonal;
        }

        /// <summary>
        /// For example, modifier 0 gives one extra use, so the spear strikes twice before
        /// OnDropRequest drops it; modifier 2 gives three extra uses.
        /// </summary>
        protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return 1 + card.card.data.QualityModifier;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Diagonal Attack[/b]\n[b]Equip[/b]: add [b]Original Sin[/b] to Deck";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.DiagonalAttack;
            yield return KeywordID.Equip;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("originalSin", 0);
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Sin;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            var cardID = new CardDataID("originalSin", 0);
            // The callback permanently adds the new card to the deck only if its base ID matches
            // originalSin; any other card maps to a no-op.
            yield return new CreateCardInDrawPileStartingFromBoardAction(cardID, hero.boardLocation.location, true, 0,
                false,
                newCard => newCard.card.data.BaseID == cardID.BaseID
                    ? new PermanentlyAddCardToDeckAction(newCard.card.data)
                    : NoopAction.Instance);
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 12;
        }
    }
}
