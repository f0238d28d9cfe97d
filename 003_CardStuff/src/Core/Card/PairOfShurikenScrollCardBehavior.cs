/*
 * Scroll card that equips the hero with two shuriken cards of the scroll's own quality. The
 * description, the related-card list and the cast all build the shuriken ID from that quality. The
 * cast picks its creation action by whether the scroll currently has a board location.
 */
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Service;
using Entitas;
using System.Collections.Generic;
using CardNames = CardStuff.Card.CardNames;

namespace Core.Card
{
    public class PairOfShurikenScrollCardBehavior : BasicScrollCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b] 2 [b]{shuriken}[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // The card name is generated at the scroll's quality so the {shuriken} token names the
            // exact card that will be created.
            yield return ("shuriken", CardNames.Generate(new CardDataID("shuriken", quality)));
        }

        public override IEnumerable<CardStuff.Card.KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CardStuff.Card.KeywordID.Equip;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Same ID as OnCast creates, so the related card shown matches the one equipped.
            yield return new CardDataID("shuriken", card.card.data.QualityModifier);
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Scroll;
            yield return CardStuff.Utils.CardTag.Shuriken;
            yield return CardStuff.Utils.CardTag.Ranged;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            int quality = card.card.data.QualityModifier;
            // With a board location, both shuriken use the board variant and get that location
            // passed in; otherwise both are created directly on the hero.
            if (card.hasBoardLocation)
            {
                BoardLocation location = card.boardLocation.location;
                yield return new CreateCardOnHeroStartingFromBoardAction(new CardDataID("shuriken", quality), location);
                yield return new CreateCardOnHeroStartingFromBoardAction(new CardDataID("shuriken", quality), location);
            }
            else
            {
                yield return new CreateCardOnHeroAction(new CardDataID("shuriken", quality));
                yield return new CreateCardOnHeroAction(new CardDataID("shuriken", quality));
            }
        }
    }
}
