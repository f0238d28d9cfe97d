/*
 * Mage arcana whose equip hook adds teleport charges to the hero's counter. The count comes from
 * NumCharges, which both the description placeholder and the equip action read. Apart from that,
 * the armor gives a flat defense of 1 and provides the Teleport tag.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Mage arcana that gives the hero Teleport Charges when it is equipped.
    /// </summary>
    public class StrangeRobeArmorCardBehavior : BasicMageArcana
    {
        /// <summary>
        /// Charges grow with quality: quality 0 gives 3, and quality 2 gives 5.
        /// </summary>
        public int NumCharges(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b]: gain [b]{num} Teleport Charges[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", NumCharges(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.TeleportCharge;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Teleport;
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card)
        {
            return 1;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Quality is read from the equipped card's own data, so an upgraded copy grants more
            // charges.
            yield return new ModifyTeleportCounterAction(hero.iD.value, NumCharges(card.card.data.QualityModifier));
        }
    }
}
