/*
 * Defines a potion that adds teleport charges to the hero when consumed: 1 at quality 0, 3 at
 * quality 2.
 */
using System.Collections.Generic;
using Action;
using Base.Card;

namespace CardStuff.Card
{
    public class BlinkPotionCardBehavior : BasicPotionCardBehavior
    {
        public int Num(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Gain [b]{num} Teleport Charge[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", Num(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.TeleportCharge;
        }

        /// <summary>
        /// Supplies the Teleport tag that BlinkWand lists in RequiresTags.
        /// </summary>
        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Potion;
            yield return CardStuff.Utils.CardTag.Teleport;
        }

        public override IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context)
        {
            // Quality comes from the consumed card's data ID, because OnConsume receives no card
            // entity.
            yield return new ModifyTeleportCounterAction(hero.iD.value, Num(cardID.QualityModifier));
        }
    }
}
