/*
 * A ranged wand that, after its normal hit, places Lingering Flame cards on the unoccupied
 * 4-neighbours of the spot the target held, and tags itself Ranged and LingeringFlame.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Ranged wand that leaves Lingering Flames on the empty 4-neighbours of what it hits.
    /// </summary>
    public class FlameWandCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Ranged;

        /// <summary>
        /// Quality 0 gives 2 attack, quality 2 gives 4.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Ranged[/b], place [b]{lingeringFlame}[/b] on 4-neighbors of the target";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // The flame's name goes in through CardNames rather than fixed text.
            yield return ("lingeringFlame", CardNames.Generate(new CardDataID("lingeringFlame")));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.FourNeighbor;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("lingeringFlame");
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Ranged;
            yield return CardTag.LingeringFlame;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            // Captured before the base hit actions are yielded, so the flames surround where the
            // target stood when hit even if it is moved or removed.
            var location = target.hasBoardLocation ? target.boardLocation.location : (BoardLocation?)null;
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            // No board location, no flames; the hit itself still happened.
            if (location == null) yield break;
            // Occupied neighbours are skipped and the list is fixed by ToList before any flame is
            // created, so up to four flames appear.
            foreach (var l in location.Value.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
            {
                yield return new CreateCardAtBoardLocationAction(new CardDataID("lingeringFlame"), l, true);
            }
        }
    }
}
