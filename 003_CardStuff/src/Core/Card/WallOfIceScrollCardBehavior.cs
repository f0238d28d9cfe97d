/*
 * Scroll that equips an iceShield card on the hero when cast. The ice shield has the same quality
 * modifier as the scroll. It adds the Shield tag to the base Scroll tag, and its description and
 * related cards point to that iceShield.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Base.Card;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Card
{
    /// <summary>
    /// It inherits the default immediate cast, so once cast the card is removed from the board
    /// unless a sticky offset keeps it.
    /// </summary>
    public class WallOfIceScrollCardBehavior : BasicScrollCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b] [b]{iceShield}[/b]";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }
        
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The related card shares the scroll's quality, so previews show the matching shield
            // upgrade.
            yield return new CardDataID("iceShield", card.card.data.QualityModifier);
        }
        
        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Shield;
        }
        
        public override IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // Fills the {iceShield} placeholder in the description with the generated card name
            // for that quality.
            yield return new ("iceShield",CardNames.Generate(new CardDataID("iceShield", quality), true));
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Passes false as the second argument, and the created card's quality follows the
            // scroll's QualityModifier.
            yield return new CreateCardOnHeroAction(new CardDataID("iceShield", card.card.data.QualityModifier), false);
        }
    }
}
