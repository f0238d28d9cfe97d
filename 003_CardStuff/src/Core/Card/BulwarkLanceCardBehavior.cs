/*
 * A diagonal weapon that, after its normal hit, creates an Illusory Wall on each unoccupied
 * 4-neighbour of the spot the target held.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Diagonal lance that walls its target in with Illusory Walls on the empty 4-neighbours.
    /// </summary>
    public class BulwarkLanceCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Diagonal;

        /// <summary>
        /// Quality 0 gives 4 attack.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Diagonal Attack[/b], place 4 [b]Illusory Walls[/b] around the target";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.DiagonalAttack;
            yield return KeywordID.FourNeighbor;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("illusoryWall");
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            // Read before the base hit actions are yielded, so the walls go around the spot the
            // target held when struck, even if those actions move or remove it.
            var location = target.hasBoardLocation ? target.boardLocation.location : (BoardLocation?)null;
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            // A target without a board location gets the hit but no walls.
            if (location == null) yield break;
            // Occupancy is checked once, with ToList fixing the list before any wall is created;
            // occupied neighbours are skipped, so fewer than four walls can appear.
            foreach (var l in location.Value.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
            {
                yield return new CreateCardAtBoardLocationAction(new CardDataID("illusoryWall"), l, true);
            }
        }
    }
}
