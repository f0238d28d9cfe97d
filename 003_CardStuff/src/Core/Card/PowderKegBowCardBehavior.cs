/*
 * Ranged bow whose attack is 3 plus the quality modifier. On a hit, it works out the square one
 * step from the target toward the hero, provided the two share a row or column. After the base hit
 * actions, it places an O-Barrel there if that square is valid and empty. The description, the
 * related cards and the hit logic all use the oBarrel card.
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
    /// Bow whose attack places an O-Barrel on the free spot in front of the target, on the hero's
    /// side.
    /// </summary>
    public class PowderKegBowCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Ranged;

        /// <summary>
        /// Example: quality modifier 2 gives an attack of 3 + 2 = 5.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Ranged[/b], Attack: place [b]O-Barrel[/b] in front of target";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("oBarrel");
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Bow;
            yield return CardTag.Ranged;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            // The front square is worked out before the base hit actions are enumerated, so it
            // uses the positions at that moment. It stays null when the target and hero are not in
            // line.
            BoardLocation? front = null;
            if (target.hasBoardLocation && hero.hasBoardLocation && BoardUtils.AreOnSameRowOrCol(target.boardLocation.location, hero.boardLocation.location))
            {
                var t = target.boardLocation.location;
                // Adds one step from the target in the direction of the hero. Example: if the hero
                // is three squares to the left of the target on the same row, front is the square
                // just left of the target.
                front = t + BoardUtils.GetCardinalDirection(t, hero.boardLocation.location);
            }
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            // The barrel is created only when a front square exists, lies on the board and holds
            // no card; otherwise the hit has no extra effect.
            if (front != null && BoardUtils.IsValid(front.Value) && !context._GetCardsWithBoardLocation(front.Value).Any())
            {
                yield return new CreateCardAtBoardLocationAction(new CardDataID("oBarrel"), front.Value, true);
            }
        }
    }
}
