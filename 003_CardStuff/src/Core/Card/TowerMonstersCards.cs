/*
 * Defines a ranged-monster base, a base that leaves a card behind when its monster is destroyed,
 * and many tower monsters built on these or on BasicMonsterCardBehavior and
 * BasicTimerMonsterCardBehavior. Ranged monsters attack when a straight line to a hero that can be
 * targeted is free of cards, then run an overridable after-attack hook; otherwise they move
 * through CombatService. Timer monsters override OnTimer to buff or heal the other monsters, add a
 * card to a draw pile, or attack. Other monsters react to being attacked, to turn end, to moving,
 * or to being destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    /// <summary>
    /// Ranged monsters attack along a free row or column and walk only while they have no line of
    /// sight.
    /// </summary>
    public abstract class BasicRangedMonsterCardBehavior : BasicMonsterCardBehavior
    {
        public override AttackType CalculateAttackType(IGameOrSimEntity card) => AttackType.Ranged;

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
        }

        /// <summary>
        /// Empty by default. It runs only right after this class's ranged attack and before the
        /// turn ends; Pitati overrides it.
        /// </summary>
        protected virtual IEnumerable<IActionData> OnAfterRangedAttack(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Unlike Archer, this check does not exclude an adjacent hero. It requires the monster
            // to have a board location, and it treats a square as open when no card occupies it.
            if (card.hasBoardLocation && CombatService.CanHeroBeTargetedByMonster(hero)
                && BoardUtils.HasCardinalLineOfSight(card.boardLocation.location, hero.boardLocation.location,
                    l => !context._GetCardsWithBoardLocation(l).Any()))
            {
                yield return new EnemyAttackAction(CalculateAttackValue(card), card.iD.value, hero.iD.value, AttackType.Ranged, ProjectileType);
                foreach (var action in OnAfterRangedAttack(hero, card, context))
                    yield return action;
                // A monster that fired does not also move in the same turn.
                yield break;
            }

            // Without line of sight, the monster moves according to its telegraphed move. The base
            // OnActiveEnemyTurn is never called by this override.
            foreach (var action in CombatService.MoveAccordingToTelegraphed(card, context))
                yield return action;
        }
    }

    public class OrcCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 15;
        protected override int BaseBaseAttack => 0;
        protected override int BaseBaseDefense => 0;
    }

    public class ArmoredOrcCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 15;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 4;
    }

    public class MummyCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;
    }

    public class MedjayCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 18;
        protected override int BaseBaseAttack => 4;
        protected override int BaseBaseDefense => 2;
    }

    public class BruteCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 20;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Attacked: gains +2 Attack";

        /// <summary>
        /// Yields a +2 attack increase each time the hero attacks it, so three attacks request a
        /// total of +6.
        /// </summary>
        public override IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new IncreaseAttackAction(card.iD.value, 2, false);
        }
    }

    public class ZombieCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Gain [b]1 Sleep[/b] after moving";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sleep;
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            foreach (var action in base.OnActiveEnemyTurn(hero, card, context))
                yield return action;
            // Checked after the base turn's actions have been enumerated. Sleep 1 is requested
            // only when the card is marked as moved this turn.
            if (card.isMovedThisTurn)
                yield return new TrySleepAction(card.iD.value, 1);
        }
    }

    public class GhoulCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 16;
        protected override int BaseBaseAttack => 4;
        protected override int BaseBaseDefense => 0;

        /// <summary>
        /// Used both for the description placeholder and for the heal action, so the two always
        /// match.
        /// </summary>
        private const int Heal = 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Heal {heal}[/b] if not moved this turn";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Heal;
        }

        public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Heals only when the card stayed put this turn; after moving, no heal happens.
            if (!card.isMovedThisTurn)
                yield return new HealTargetAction(card.iD.value, Heal, false);
        }
    }

    public class PackRatCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 4;
        protected override int BaseBaseAttack => 1;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Defeated[/b]: draw first non-[b]Pack Rat[/b] Monster onto this spot";

        public override IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
        {
            // Nothing is drawn if there is no last board location. The filter admits only Monster
            // cards whose base ID is not packRat, so one Pack Rat's defeat can never draw another
            // Pack Rat onto its spot.
            if (lastBoardLocation.HasValue)
                yield return new DrawCardAction(lastBoardLocation.Value, CardArea.EnemyDrawPile,
                    filter: e => e.GetCardType() == CardType.Monster && e.card.data.BaseID != "packRat");
        }
    }

    /// <summary>
    /// Leaves a card on the spot where it was defeated.
    /// </summary>
    public abstract class BasicLeavesCardMonsterCardBehavior : BasicMonsterCardBehavior
    {
        /// <summary>
        /// Each subclass gives one card ID, which is used both for the related-cards list and for
        /// the card created on destruction.
        /// </summary>
        protected abstract CardDataID LeftCard { get; }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return LeftCard;
        }

        public override IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
        {
            // Creates the card only when the monster had a known last location.
            if (lastBoardLocation.HasValue)
                yield return new CreateCardAtBoardLocationAction(LeftCard, lastBoardLocation.Value, true);
        }
    }

    public class ZealotCardBehavior : BasicLeavesCardMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;
        protected override CardDataID LeftCard => new CardDataID("sarcophagus");

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Defeated[/b]: place [b]Sarcophagus[/b] on this spot";
    }

    public class KidnapperCardBehavior : BasicLeavesCardMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 12;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;
        protected override CardDataID LeftCard => new CardDataID("brother");

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Defeated[/b]: place [b]Brother[/b] on this spot";
    }

    public class StalkerCardBehavior : BasicRangedMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 10;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Ranged[/b]";
    }

    public class PitatiCardBehavior : BasicRangedMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 0;

        private const int Poison = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Ranged[/b], [b]Shifty[/b], Attack: applies [b]2 Poison[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.Shifty;
            yield return KeywordID.Poison;
        }

        /// <summary>
        /// Overrides the empty hook, so after each ranged shot the hero gets 2 Poison and then
        /// Pitati retreats, in that order.
        /// </summary>
        protected override IEnumerable<IActionData> OnAfterRangedAttack(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new ApplyPoisonAction(hero.iD.value, Poison);
            yield return new CowardlyOrShiftyRetreatMonsterAction(card.iD.value);
        }
    }

    public class ShamanCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 0;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b], [b]Timer[/b]: other Monsters get +2 Defense";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Skips the Shaman itself by ID and orders the others by board sort index, so each
            // other monster gets its +2 Defense in a fixed board order.
            foreach (var e in context._GetEnemyCardsOnBoard(true).Where(e => e.iD.value != card.iD.value).OrderBy(e => e.boardLocation.location.GetSortIndex()))
                yield return new ModifyDefenseValueModifierAction(e.iD.value, 2);
        }
    }

    public class HekaPriestCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 0;
        protected override int BaseBaseDefense => 0;

        private const int Heal = 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b]\n[b]Timer[/b]: others [b]heal {heal}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal);
        }

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Same pattern as the Shaman: every other enemy on the board, in board sort order, is
            // healed by 3.
            foreach (var e in context._GetEnemyCardsOnBoard(true).Where(e => e.iD.value != card.iD.value).OrderBy(e => e.boardLocation.location.GetSortIndex()))
                yield return new HealTargetAction(e.iD.value, Heal, true);
        }
    }

    public class RatConjurerCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 0;
        protected override int BaseBaseDefense => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b] [b]Timer[/b]: add [b]Pack Rat[/b] to Deck";

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("packRat");
        }

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Creates a Pack Rat in a draw pile, using the conjurer's own board location as the
            // starting point.
            yield return new CreateCardInDrawPileStartingFromBoardAction(new CardDataID("packRat"), card.boardLocation.location, hackToMakeItNeverBeOnBoard: true);
        }
    }

    public class WizardCardBehavior : BasicTimerMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 6;
        protected override int BaseBaseAttack => 3;
        protected override int BaseBaseDefense => 0;

        public override ProjectileType ProjectileType => ProjectileType.WizardBall;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Cowardly[/b]\n[b]Timer[/b]: attacks";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Attacks whenever the hero can be targeted, with no line-of-sight or adjacency check,
            // unlike BasicRangedMonsterCardBehavior. The attack is ranged and uses the WizardBall
            // projectile.
            if (CombatService.CanHeroBeTargetedByMonster(hero))
                yield return new EnemyAttackAction(CalculateAttackValue(card), card.iD.value, hero.iD.value, AttackType.Ranged, ProjectileType);
        }
    }
}
