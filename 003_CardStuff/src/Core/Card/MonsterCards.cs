/*
 * Monster behaviours, plus TimerUtils, the countdown shared by Timer cards. Each monster sets its
 * base stats, and several override OnActiveEnemyTurn to act before, or instead of, the basic
 * monster turn. The timer keeps its count in the card's channelling value. OnCreate sets it to the
 * turn count, and each Tick either lowers it by one or runs the effect and restarts the count.
 * BasicTimerMonsterCardBehavior makes the tick the whole turn for monsters that stand still.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    /// <summary>
    /// The Timer keyword: the card's channelling counts the turns down; on the last one the effect
    /// runs and the count starts again.
    /// </summary>
    public static class TimerUtils
    {
        /// <summary>
        /// Example with turns 3, starting at 3: the first tick lowers it to 2, the second to 1, and
        /// the third yields the effect and then issues ModifyChannelingAction with 3 and the true
        /// flag. The effect sequence is only enumerated on that last tick, so lazy effects such as
        /// OnTimer run their checks only then.
        /// </summary>
        public static IEnumerable<IActionData> Tick(IGameOrSimEntity card, int turns, IEnumerable<IActionData> effect)
        {
            // A card without channelling, or with 1 or less, goes straight to the effect on this
            // tick.
            if (card.hasChannelling && card.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(card.iD.value, -1);
                yield break;
            }
            foreach (var action in effect)
                yield return action;
            yield return new ModifyChannelingAction(card.iD.value, turns, true);
        }
    }

    public class SkeletonCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 12;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;
    }

    public class MercenaryCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 12;
        protected override int BaseBaseAttack => 4;
        protected override int BaseBaseDefense => 0;
    }

    public class BanditCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Teleports next to Hero when in the same row or column";

        /// <summary>
        /// From the hero's row or column it teleports onto the free cell beside the hero on its
        /// side; otherwise it attacks and walks as any monster.
        /// </summary>
        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var from = card.boardLocation.location;
            var heroLocation = hero.boardLocation.location;
            // A bandit already next to the hero skips the teleport and takes the basic turn. The
            // teleport also requires the hero to be targetable by monsters.
            if (!BoardUtils.Are4Neighbors(from, heroLocation) && BoardUtils.AreOnSameRowOrCol(from, heroLocation) && CombatService.CanHeroBeTargetedByMonster(hero))
            {
                // The direction from the hero towards the bandit, added to the hero's cell, gives
                // the neighbouring cell on the bandit's side. Example: hero in column 2, bandit in
                // column 5 of the same row, target in column 3.
                var next = heroLocation + BoardUtils.GetCardinalDirection(heroLocation, from);
                // If that cell holds any card, there is no teleport and the basic turn runs
                // instead.
                if (!context._GetCardsWithBoardLocation(next).Any())
                {
                    yield return new MoveCardOnBoardAction(card.iD.value, next, MoveReason.Teleport);
                    yield break;
                }
            }
            foreach (var action in base.OnActiveEnemyTurn(hero, card, context))
                yield return action;
        }
    }

    public class RangerCardBehavior : BasicRangedMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 8;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override ProjectileType ProjectileType => ProjectileType.Arrow;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Ranged[/b]\n[b]Shifty[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.Shifty;
        }

        /// <summary>
        /// Retreats after each shot along a free row or column.
        /// </summary>
        protected override IEnumerable<IActionData> OnAfterRangedAttack(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CowardlyOrShiftyRetreatMonsterAction(card.iD.value);
        }
    }

    public class TrenchRatCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 8;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;
        private const int Poison = 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"[b]Attack:[/b] applies [b]{Poison} Poison[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Poison;
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // This replaces the basic turn entirely. Only an adjacent, targetable hero is
            // attacked.
            if (BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location) && CombatService.CanHeroBeTargetedByMonster(hero))
            {
                yield return new EnemyAttackAction(CalculateAttackValue(card), card.iD.value, hero.iD.value, CalculateAttackType(card), ProjectileType);
                // Poison of 3 is yielded right after the attack action, with no check on the
                // attack's outcome.
                yield return new ApplyPoisonAction(hero.iD.value, Poison);
            }
            // Movement follows the telegraphed move on every turn, including turns on which the
            // rat attacked.
            foreach (var action in CombatService.MoveAccordingToTelegraphed(card, context))
                yield return action;
        }
    }

    public class GuardianCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 14;
        protected override int BaseBaseAttack => 4;
        protected override int BaseBaseDefense => 1;
        private const int Turns = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: gains +1 defense and +1 attack";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Timer;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // Channelling starts at 2, so the first buff lands on the second active turn: the
            // first tick takes it from 2 to 1, and the next one buffs and restarts.
            e.ReplaceChannelling(Turns);
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The timer actions are yielded before the basic monster turn, so the guardian also
            // attacks and moves normally on every turn.
            foreach (var action in TimerUtils.Tick(card, Turns, new IActionData[] {
                         new ModifyDefenseValueModifierAction(card.iD.value, 1),
                         new ModifyAttackValueModifierAction(card.iD.value, 1) }))
                yield return action;
            foreach (var action in base.OnActiveEnemyTurn(hero, card, context))
                yield return action;
        }
    }

    /// <summary>
    /// Eager and Cowardly monsters that stand still and act only when their timer runs out.
    /// </summary>
    public abstract class BasicTimerMonsterCardBehavior : BasicMonsterCardBehavior
    {
        /// <summary>
        /// OnCreate sets channelling to 3, so the effect fires on every third active turn: two
        /// ticks count down and the third fires.
        /// </summary>
        protected const int Turns = 3;
        public override MovementType MovementType => MovementType.None;

        protected abstract IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Eager;
            yield return KeywordID.Cowardly;
            yield return KeywordID.Timer;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            e.ReplaceChannelling(Turns);
        }

        public override IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // On room start the card is flipped.
            yield return new FlipCardAction(card.iD.value);
        }

        public override IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // After each hero attack the monster retreats through the same retreat action the
            // Ranger uses.
            yield return new CowardlyOrShiftyRetreatMonsterAction(card.iD.value);
        }

        /// <summary>
        /// The base OnActiveEnemyTurn is never called, so these monsters make no ordinary attack or
        /// move on their turn; only OnTimer acts.
        /// </summary>
        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
            => TimerUtils.Tick(card, Turns, OnTimer(hero, card, context));
    }

    public class MedusaCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b]\n[b]Timer[/b]: attacks and applies [b]1 Sleep[/b]";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // If the hero can't be targeted, OnTimer yields nothing, but Tick still restarts the
            // count, so that timer cycle is lost.
            if (!CombatService.CanHeroBeTargetedByMonster(hero))
                yield break;
            yield return new EnemyAttackAction(CalculateAttackValue(card), card.iD.value, hero.iD.value, AttackType.Ranged, ProjectileType.WizardBall);
            // This is a SleepAction with a positive change on the hero, which is the kind of
            // action the Hidden Blade's interceptor reacts to.
            yield return new SleepAction(hero.iD.value, 1);
        }
    }

    public class VoidPriestCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 8;
        protected override int BaseBaseAttack => 0;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b]\n[b]Timer[/b]: [b]discard[/b] top Weapon";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // When no top weapon is returned, nothing is dropped and the count still restarts.
            var weapon = CombatService.GetTopHeroWeapon(context);
            if (weapon != null)
                yield return new RequestDropCardAction(weapon.iD.value, RequestDropReason.ForceDrop);
        }
    }
}
