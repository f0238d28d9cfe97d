/*
 * Armor whose defense is 2 plus the quality modifier. When equipped, it yields one create-card
 * action for each of the hero's 4-neighbours that holds no card, and each action makes a shuriken.
 * The description placeholder, the keywords and the related-cards list all point at that same
 * shuriken card.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Armor that, when equipped, places Shuriken on the hero's empty 4-neighbours.
    /// </summary>
    public class PocketlessCloakCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Example: quality modifier 1 gives defense 3.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b]: place [b]{shuriken}[/b] on 4-neighbors";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("shuriken", CardNames.Generate(new CardDataID("shuriken")));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.FourNeighbor;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("shuriken");
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // With no hero, or a hero that has no board location, nothing is placed.
            if (hero == null || !hero.hasBoardLocation) yield break;
            // ToList fixes the set of empty squares before the first action is yielded, so the
            // targets are decided at that moment.
            foreach (var l in hero.boardLocation.location.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
            {
                yield return new CreateCardAtBoardLocationAction(new CardDataID("shuriken"), l, true);
            }
        }
    }
}
