/*
 * Scroll card that creates two magic missile cards on the hero, then tries to exert a fixed cost
 * and creates another missile on success. The missile ID always carries the scroll's own quality,
 * in the description's card name, the related-card list and the cast alike. The exert step passes
 * on every action TryExert yields and inserts a missile after each one flagged as successful.
 */
using Action;
using Base.Card;
using Core.Service;
using Entitas;
using System.Collections.Generic;
using CardNames = CardStuff.Card.CardNames;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    public class MissileBarrageCardBehavior : BasicScrollCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Prepare[/b] 2 [b]{magicMissile}[/b], [b]Exert {exert}[/b]: [b]prepare[/b] 1 more";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // The name is generated from the same quality, so the text names the missile at this
            // scroll's quality.
            yield return ("magicMissile", CardNames.Generate(new CardDataID("magicMissile", quality)));
            yield return ("exert", Exert);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CardStuff.Card.KeywordID.ExertX;
            yield return CardStuff.Card.KeywordID.Prepare;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("magicMissile", card.card.data.QualityModifier);
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Scroll;
            yield return CardStuff.Utils.CardTag.MagicMissiles;
            yield return CardStuff.Utils.CardTag.Exert;
        }

        /// <summary>
        /// The one exert cost, used both for the {exert} placeholder and for TryExert, so the text
        /// and the effect agree.
        /// </summary>
        private int Exert => 2;
        
        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Quality is read once and reused for every missile, so all created missiles match the
            // scroll.
            int quality = card.card.data.QualityModifier;
            yield return new CreateCardOnHeroAction(new CardDataID("magicMissile", quality));
            yield return new CreateCardOnHeroAction(new CardDataID("magicMissile", quality));

            // Pairs are forwarded in order; each pair flagged as a success adds one missile right
            // after its action, so several successes would create several extra missiles.
            foreach ((var action, var success) in CombatService.TryExert(Exert, context))
            {
                yield return action;
                if (success)
                {
                    yield return new CreateCardOnHeroAction(new CardDataID("magicMissile", quality));
                }
            }
        }
    }
}
