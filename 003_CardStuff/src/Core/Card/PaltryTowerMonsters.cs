/*
 * Defines four monster cards by fixed base health, attack and defense, and overrides turn hooks of
 * the shared monster behavior for three of them. Lackey runs the base enemy turn and then swaps
 * places with the hero if it began that turn next to a hero that could be targeted. Archer fires a
 * ranged shot when a clear straight line exists and otherwise falls back to the base turn, and it
 * retreats after each hero attack. Sentry flips itself when a room starts. Each hook yields action
 * data and does not change the board directly.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    public class SkelegnonCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;
    }

    /// <summary>
    /// After attacking the hero it swaps places with it.
    /// </summary>
    public class LackeyCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 4;
        protected override int BaseBaseAttack => 1;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Swaps place[/b] after attacking";

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Evaluated before the base turn is enumerated, so the swap decision uses the
            // positions and targetability from the start of the turn.
            var attacks = BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location) && CombatService.CanHeroBeTargetedByMonster(hero);
            foreach (var a in base.OnActiveEnemyTurn(hero, card, context)) yield return a;
            // If either card no longer has a board location when enumeration resumes, no swap is
            // yielded.
            if (!attacks || !card.hasBoardLocation || !hero.hasBoardLocation) yield break;
            // The two moves run in parallel, and each targets the other card's current spot: the
            // Lackey goes to the hero's square and the hero to the Lackey's.
            yield return new ParallelAction(
                new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap),
                new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap));
        }
    }

    /// <summary>
    /// Shoots the hero along a free row or column, and retreats when attacked.
    /// </summary>
    public class ArcherCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 4;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;

        public override AttackType CalculateAttackType(IGameOrSimEntity card) => AttackType.Ranged;
        public override ProjectileType ProjectileType => ProjectileType.Arrow;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Ranged[/b]\n[b]Cowardly[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.Cowardly;
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Shoots only when the hero is not adjacent. A square counts as open when no card
            // occupies it. Example: with the hero two squares away on the same row and the square
            // between them empty, the Archer shoots; if a card sits in that square, or the hero is
            // adjacent, the base turn runs instead.
            if (CombatService.CanHeroBeTargetedByMonster(hero) && !BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location)
                && BoardUtils.HasCardinalLineOfSight(card.boardLocation.location, hero.boardLocation.location, l => !context._GetCardsWithBoardLocation(l).Any()))
            {
                yield return new EnemyAttackAction(CalculateAttackValue(card), card.iD.value, hero.iD.value, AttackType.Ranged, ProjectileType);
                // Ends the turn here, so the shot replaces the base turn instead of adding to it.
                yield break;
            }
            foreach (var a in base.OnActiveEnemyTurn(hero, card, context)) yield return a;
        }

        public override IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Queued after every hero attack, with no condition checked here.
            yield return new CowardlyOrShiftyRetreatMonsterAction(card.iD.value);
        }
    }

    /// <summary>
    /// Already flipped when the hero enters the room.
    /// </summary>
    public class SentryCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 8;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Eager;
        }

        public override IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Skips the flip when the card is already flipped, so no redundant flip action is
            // queued.
            if (!card.isCardFlipped) yield return new FlipCardAction(card.iD.value, true);
        }
    }
}
