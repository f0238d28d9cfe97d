/*
 * Defines afflictions that, once picked up, run an effect and then leave the board with the
 * Replace reason, plus five concrete kinds built on them. Subclasses plug in three hooks: IsEager,
 * Buff and OnPickupEffect. An eager card flips itself at room start. Flipping applies its buff
 * only while the card has a board location. Removal from the board withdraws the buffs sourced by
 * the card whenever Buff returns one, then defers to the base removal. Damage and loss amounts
 * grow linearly with the card's quality modifier.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using CardStuff.Service;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Afflictions of the starting decks and the difficulty. Picking one up runs its effect and
    /// sends it back to the deck; an eager one flips at room start, and its buff holds while it
    /// lies face up on the board.
    /// </summary>
    public abstract class StayingAfflictionCardBehavior : BasicAfflictionCardBehavior
    {
        /// <summary>
        /// Eager cards flip themselves on room start and report the Eager keyword.
        /// </summary>
        protected virtual bool IsEager => false;

        /// <summary>
        /// Null means the card has no lasting buff. The flip hook and the removal hook both test
        /// for null, so returning a buff in a subclass is enough to get it applied and withdrawn.
        /// </summary>
        protected virtual IBuff Buff(EntityID source, int quality) => null;

        /// <summary>
        /// Subclass hook for what picking the card up does. The default yields nothing, so a card
        /// with only a buff or a turn effect needs no override.
        /// </summary>
        protected virtual IEnumerable<IActionData> OnPickupEffect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// The effect comes first and the removal after, so the effect's actions are produced while
        /// the card is still on the board.
        /// </summary>
        protected override IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            foreach (var action in OnPickupEffect(hero, card, context))
                yield return action;
            // Routed through this class's own OnTryToRemoveFromBoard, so any buff the card holds
            // is withdrawn along with it.
            foreach (var action in OnTryToRemoveFromBoard(card, context, RemoveFromBoardReason.Replace))
                yield return action;
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (IsEager)
                yield return KeywordID.Eager;
        }

        public override IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (IsEager)
                yield return new FlipCardAction(card.iD.value);
        }

        public override IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The buff takes the card's ID as its source, which is what
            // RemoveGlobalBuffsFromSource later matches on.
            var buff = Buff(card.iD.value, card.card.data.QualityModifier);
            // A flip while the card is off the board applies nothing, so the buff exists only
            // while the card lies on the board.
            if (buff != null && card.hasBoardLocation)
                yield return new ApplyGlobalBuff(buff);
        }

        public override IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Buff is rebuilt here only to test whether this kind has one; a card with no buff
            // skips the removal action. The removal then withdraws every buff from this source,
            // whatever the quality.
            if (Buff(card.iD.value, card.card.data.QualityModifier) != null)
                yield return new RemoveGlobalBuffsFromSource(card.iD.value);
            foreach (var action in base.OnTryToRemoveFromBoard(card, context, reason))
                yield return action;
        }
    }

    public class FatigueCardBehavior : StayingAfflictionCardBehavior
    {
        /// <summary>
        /// Quality 0 loses 1 HP and quality 2 loses 3. The method is virtual so Futility can raise
        /// the base.
        /// </summary>
        protected virtual int HPLoss(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Lose [b]{hpLoss} HP[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("hpLoss", HPLoss(quality));
        }

        protected override IEnumerable<IActionData> OnPickupEffect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new HurtTargetAction(hero.iD.value, HPLoss(card.card.data.QualityModifier), HurtSource.Affliction, HurtType.Regular, true);
        }
    }

    public class FutilityCardBehavior : FatigueCardBehavior
    {
        /// <summary>
        /// Same effect as Fatigue with a higher base: quality 0 loses 3 HP.
        /// </summary>
        protected override int HPLoss(int quality) => 3 + quality;
    }

    public class WoundCardBehavior : StayingAfflictionCardBehavior
    {
        /// <summary>
        /// Timer length: OnCreate loads it into the channelling counter, and each tick is measured
        /// against it.
        /// </summary>
        private const int Turns = 3;
        protected override bool IsEager => true;
        private static int HPLoss(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Timer[/b]: lose [b]{hpLoss} HP[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("hpLoss", HPLoss(quality));
        }

        /// <summary>
        /// Overrides the base so Timer is listed too; Eager is yielded here directly rather than
        /// through IsEager.
        /// </summary>
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Eager;
            yield return KeywordID.Timer;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.ReplaceChannelling(Turns);
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The timer runs only while the card is face up on the board; otherwise nothing ticks.
            if (!card.isCardFlipped || !card.hasBoardLocation)
                return Enumerable.Empty<IActionData>();
            return TimerUtils.Tick(card, Turns, new IActionData[] {
                new HurtTargetAction(hero.iD.value, HPLoss(card.card.data.QualityModifier), HurtSource.Affliction, HurtType.Regular, true) });
        }
    }

    public class AdamophobiaCardBehavior : StayingAfflictionCardBehavior
    {
        protected override bool IsEager => true;
        /// <summary>
        /// Quality 0 loses 5 Emeralds each turn end, and quality 1 loses 10.
        /// </summary>
        private static int Loss(int quality) => 5 + 5 * quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]End of Turn[/b]: lose [b]{loss} Emeralds[/b], you can't gain [b]Emeralds[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("loss", Loss(quality));
        }

        /// <summary>
        /// Ignores quality, so the gold block is the same at every level. It is lifted when the
        /// card leaves the board.
        /// </summary>
        protected override IBuff Buff(EntityID source, int quality) => new CannotGainGoldDebuff(source);

        public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new LoseGoldAction(Loss(card.card.data.QualityModifier), card.boardLocation.location);
        }
    }

    public class ClaustrophobiaCardBehavior : StayingAfflictionCardBehavior
    {
        /// <summary>
        /// Reachable spot count below which the hero is hurt; the description also shows it.
        /// </summary>
        private const int MinSpotThreshold = 4;
        protected override bool IsEager => true;
        private static int Damage(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]End of Turn[/b]: take [b]{damage} damage[/b] if Hero can reach less than {minSpotThreshold} spots";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
            yield return ("minSpotThreshold", MinSpotThreshold);
        }

        public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var from = hero.boardLocation.location;
            // Counts every board spot other than the hero's that holds no card and has a path from
            // the hero; a null path means the spot is unreachable. For example, three free
            // reachable spots give 3, which is below 4, so the hero takes 3 + quality damage.
            var reachable = BoardUtils.GetAll().Count(l => l != from && !context._GetCardsWithBoardLocation(l).Any()
                && context.CalculatePath(from, l, false, true, false, Pathfinding.PathPreference.PreferVisuallyShortest) != null);
            if (reachable < MinSpotThreshold)
                yield return new HurtTargetAction(hero.iD.value, Damage(card.card.data.QualityModifier), HurtSource.Affliction);
        }
    }

    public class BlasphemyCardBehavior : StayingAfflictionCardBehavior
    {
        protected override bool IsEager => true;
        /// <summary>
        /// Quality 0 adds 1 HP to each hero HP loss, and quality 2 adds 3.
        /// </summary>
        private static int Loss(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], Hero [b]loses HP[/b]: [b]loses {loss} HP[/b] more";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("loss", Loss(quality));
        }

        protected override IBuff Buff(EntityID source, int quality) => new HeroHPLossModifierBuff(Loss(quality), source);
    }
}
