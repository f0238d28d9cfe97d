/*
 * Defines three boss behaviors built on AvoozlBaseBehavior, each adding to the base enemy turn. A
 * gains Defense when it is adjacent to the hero. B teleports beside the hero before the base turn.
 * C replaces the timer effect with a ranged attack followed by a simultaneous swap of places. All
 * three skip their extra step when CombatService says the hero can't be targeted by a monster.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Core.Action;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Gains Defense each time it attacks.
    /// </summary>
    public class AvoozlABehavior : AvoozlBaseBehavior
    {
        /// <summary>
        /// The description also writes this as a literal 3, so change both together.
        /// </summary>
        public const int DefenseGain = 3;

        public AvoozlABehavior() : base(45, 5)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Attack[/b]: +3 Defense";

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Adjacency is checked before the base turn's actions are produced, so the Defense
            // gain follows the positions seen at that point.
            var attacks = card.hasBoardLocation && BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location)
                && CombatService.CanHeroBeTargetedByMonster(hero);
            foreach (var action in base.OnActiveEnemyTurn(hero, card, context))
                yield return action;
            if (attacks)
                yield return new ModifyDefenseValueModifierAction(card.iD.value, DefenseGain);
        }
    }

    /// <summary>
    /// Teleports onto the free spot beside the hero when the hero stands in its row or column.
    /// </summary>
    public class AvoozlBBehavior : AvoozlBaseBehavior
    {
        public AvoozlBBehavior() : base(40, 5)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Teleports next to the Hero when in the same row or column";

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (card.hasBoardLocation && hero.hasBoardLocation && CombatService.CanHeroBeTargetedByMonster(hero))
            {
                var from = card.boardLocation.location;
                var to = hero.boardLocation.location;
                // Teleports only from a distance: an adjacent boss already stands beside the hero
                // and needs no move.
                if (BoardUtils.AreOnSameRowOrCol(from, to) && !BoardUtils.Are4Neighbors(from, to))
                {
                    // The target spot is one step off the hero's spot, along the cardinal
                    // direction returned for the hero and the card. The move is made only if no
                    // card occupies that spot.
                    var beside = to + BoardUtils.GetCardinalDirection(to, from);
                    if (!context._GetCardsWithBoardLocation(beside).Any())
                        yield return new MoveCardOnBoardAction(card.iD.value, beside, MoveReason.Teleport);
                }
            }
            // The base turn's actions are produced after the teleport action.
            foreach (var action in base.OnActiveEnemyTurn(hero, card, context))
                yield return action;
        }
    }

    /// <summary>
    /// On its Timer it attacks the hero wherever the hero stands, then they swap places.
    /// </summary>
    public class AvoozlCBehavior : AvoozlBaseBehavior
    {
        /// <summary>
        /// Timer length the base class uses for this boss.
        /// </summary>
        protected override int TimerTurns => 2;

        public AvoozlCBehavior() : base(40, 5)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: attacks, then [b]swaps place[/b]";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (!CombatService.CanHeroBeTargetedByMonster(hero))
                yield break;
            // Uses the Ranged attack type and checks no adjacency, so the attack is made wherever
            // the hero stands.
            yield return new EnemyAttackAction(CalculateFinalAttackValue(card), card.iD.value, hero.iD.value, global::Base.Card.AttackType.Ranged, ProjectileType);
            // Both moves read their locations before either runs, so each card takes the other's
            // old spot. ParallelAction groups the two moves together.
            if (card.hasBoardLocation && hero.hasBoardLocation)
                yield return new ParallelAction(
                    new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap),
                    new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap));
        }
    }
}
