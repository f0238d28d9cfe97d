/*
 * Armor worth 2 + quality defense whose equip hook creates further copies on the hero through
 * CreateCardOnHeroAction.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Armor that, when equipped, equips ethereal copies of itself; the copies do not copy again.
    /// </summary>
    public class BootsCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Always 1 whatever the quality, matching the singular copy in the text.
        /// </summary>
        public int Amount(int quality) => 1;

        /// <summary>
        /// Quality 1 gives 3.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b]: [b]equip[/b] {amount} [b]ethereal[/b] copy of this card";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("amount", Amount(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Ethereal;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // This check is what stops the chain: each copy is forced ethereal, so its own equip
            // hook returns at once.
            if (card.isEthereal) yield break;
            for (var i = 0; i < Amount(card.card.data.QualityModifier); i++)
            {
                // The copy reuses this card's data, quality included, so its simple defense
                // matches.
                yield return new CreateCardOnHeroAction(card.card.data, forceEthereal: true);
            }
        }
    }
}
