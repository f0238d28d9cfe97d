/*
 * Armor with defense of 8 plus twice the quality modifier. Equipping it yields one
 * create-in-draw-pile action per count from Num, adding that many vanity cards to the deck. Num
 * also fills the description placeholder.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Strong armor that adds Vanity sins to the deck when equipped.
    /// </summary>
    public class VaingloryCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Ignores its argument and returns 2 for every quality.
        /// </summary>
        public int Num(int quality) => 2;

        /// <summary>
        /// Example: quality modifier 1 gives 8 + 2 = 10 defense.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 8 + card.card.data.QualityModifier * 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b]: add {num} [b]Vanity[/b] to the Deck";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", Num(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Sins;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("vanity");
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Yields two vanity creations, since Num is 2 for any quality.
            for (var i = 0; i < Num(card.card.data.QualityModifier); i++)
            {
                yield return new CreateCardInDrawPileAction(new CardDataID("vanity"));
            }
        }
    }
}
