/*
 * Prop card behaviors. Most build on a breakable base that gives each prop hit points at creation
 * and flips Eager props when the room starts. When a breakable prop is destroyed at a known board
 * location, the base runs OnBroken. Subclasses override OnBroken to place a card on the vacated
 * tile, add a card to the deck, or hurt cards on tiles picked by a shape. Several props keep a
 * countdown in the channelling component: enemy turns tick it down once the card is flipped, and
 * the bloody chest ticks it down on monster defeats. The void root holds a global healing block
 * tied to its ID and lifts it again on both of its exit paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// A prop with hit points; Eager props flip as soon as the room starts, and the card placed or
    /// added when it breaks goes on its tile or into the deck.
    /// </summary>
    public abstract class BasicBreakablePropCardBehavior : BasicPropCardBehavior
    {
        /// <summary>
        /// Used for both current and maximum hit points at creation.
        /// </summary>
        protected abstract int Health { get; }
        /// <summary>
        /// Drives both the Eager keyword and the room-start flip below.
        /// </summary>
        protected virtual bool Eager => false;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // The prop starts at full health.
            e.AddHealth(Health, Health);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Subclasses that override GenerateKeywords lose this line, so they must yield Eager
            // themselves, as the void root does.
            if (Eager) yield return KeywordID.Eager;
        }

        public override IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The flipped check keeps a card that is already face up from being flipped again.
            if (Eager && !card.isCardFlipped) yield return new FlipCardAction(card.iD.value, true);
        }

        /// <summary>
        /// Any destroy reason triggers OnBroken, but only when a last board location is known;
        /// without one, no actions are yielded.
        /// </summary>
        public override IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, DestroyCardReason reason, IGameOrSimContext context) =>
            lastBoardLocation.HasValue ? OnBroken(lastBoardLocation.Value, context) : Enumerable.Empty<IActionData>();

        /// <summary>
        /// By default breaking has no further effect.
        /// </summary>
        protected virtual IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Creates the named card on the broken prop's tile.
        /// </summary>
        protected static IActionData PlaceOnTile(string cardID, BoardLocation location) =>
            new CreateCardAtBoardLocationAction(new CardDataID(cardID), location, true);

        /// <summary>
        /// Three steps in order: the card is permanently added to the deck, a sound plays, and a
        /// copy is created in the draw pile, starting from the board location.
        /// </summary>
        public static IEnumerable<IActionData> AddToDeck(CardDataID cardID, BoardLocation location)
        {
            yield return new PermanentlyAddCardToDeckAction(cardID);
            yield return new TriggerSoundAction("cardCreateOnBoard");
            yield return new CreateCardInDrawPileStartingFromBoardAction(cardID, location, true, 30);
        }

        /// <summary>
        /// Every card with hit points on the given tiles takes the prop's damage.
        /// </summary>
        protected IEnumerable<IActionData> HurtCardsAt(IEnumerable<BoardLocation> locations, int baseDamage, IGameOrSimContext context)
        {
            // Damage is computed once through CalculateDamage, so every card hit takes the same
            // amount.
            var damage = CalculateDamage(baseDamage, context);
            // Sorting by sort index fixes the hit order whatever order the caller's locations come
            // in, and ToList snapshots them.
            foreach (var l in locations.OrderBy(l => l.GetSortIndex()).ToList())
            {
                // Only cards with a health component are hurt, so walls and other cards without
                // hit points are skipped; the inner ToList freezes each tile's contents before
                // yielding.
                foreach (var c in context._GetCardsWithBoardLocation(l).Where(c => c.hasHealth).ToList())
                {
                    yield return new HurtTargetAction(c.iD.value, damage, HurtSource.Prop);
                }
            }
        }
    }

    /// <summary>
    /// Walls stand in the room's way: the hero attacks them as every prop, but they have no hit
    /// points, so only a push moves them (off the board too).
    /// </summary>
    public class WallCardBehavior : BasicPropCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        /// <summary>
        /// This empty override adds no health component, so HurtCardsAt never targets walls.
        /// </summary>
        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }
    }

    /// <summary>
    /// Unlike walls, pillars are plain props: the hero attacks them, they have hit points.
    /// </summary>
    public class PillarCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 12;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
    }

    public class BarrelCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 3;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
    }

    /// <summary>
    /// A barrel that hurts the cards on the tiles its shape picks when it breaks.
    /// </summary>
    public abstract class BasicExplodingBarrelCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 3;
        /// <summary>
        /// The shape of the explosion; OnBroken excludes the barrel's own tile separately.
        /// </summary>
        protected abstract bool Hits(BoardLocation barrel, BoardLocation other);

        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang = "en")
        {
            // Uses the same CalculateDamage(4, context) as the explosion, so the shown damage
            // matches what is dealt.
            yield return ("damage", CalculateDamage(4, context));
        }

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context) =>
            HurtCardsAt(BoardUtils.GetAll().Where(l => l != location && Hits(location, l)), 4, context);
    }

    public class IBarrelCardBehavior : BasicExplodingBarrelCardBehavior
    {
        /// <summary>
        /// Hits every other tile in the barrel's column, however far away it is.
        /// </summary>
        protected override bool Hits(BoardLocation barrel, BoardLocation other) => BoardUtils.AreOnSameCol(barrel, other);
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: deal [b]{damage} damage[/b] to cards in the same column";
    }

    public class OBarrelCardBehavior : BasicExplodingBarrelCardBehavior
    {
        /// <summary>
        /// Hits up to the eight tiles around the barrel, including the diagonal ones.
        /// </summary>
        protected override bool Hits(BoardLocation barrel, BoardLocation other) => BoardUtils.Are8Neighbors(barrel, other);
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: deal [b]{damage} damage[/b] to 8-neighbors";
    }

    public class XBarrelCardBehavior : BasicExplodingBarrelCardBehavior
    {
        protected override bool Hits(BoardLocation barrel, BoardLocation other) => BoardUtils.AreOnDiagonal(barrel, other);
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: deal [b]{damage} damage[/b] to diagonal cards";
    }

    /// <summary>
    /// Counts down once it is flipped and crumbles at zero, hurting its 4-neighbors.
    /// </summary>
    public class OldPillarCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 4;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // The timer starts at 3 and counts down only while the pillar is flipped.
            e.AddChannelling(3);
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: [b]Destroyed[/b]: deal [b]{damage} damage[/b] to 4-neighbors";

        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang = "en")
        {
            yield return ("damage", CalculateDamage(4, context));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Timer;
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The countdown stops while the pillar is face down or has no channelling component.
            if (!card.isCardFlipped || !card.hasChannelling) yield break;
            yield return new ModifyChannelingAction(card.iD.value, -1);
            // Destroying the pillar goes through OnAfterDestroy, which runs OnBroken at its last
            // location.
            if (card.channelling.value <= 0) yield return new DestroyCardAction(card.iD.value);
        }

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context) =>
            HurtCardsAt(location.Get4Neighbors(), 4, context);
    }

    public class GravestoneCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 4;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: place [b]Zombie[/b] on this spot";

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("zombie");
        }

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context)
        {
            // The zombie takes the tile the gravestone left.
            yield return PlaceOnTile("zombie", location);
        }
    }

    /// <summary>
    /// While it stands flipped on the board, the hero cannot be healed.
    /// </summary>
    public class VoidRootCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 6;
        /// <summary>
        /// Being Eager, the root is flipped at room start, and that flip triggers OnAfterFlip to
        /// put the healing block up.
        /// </summary>
        protected override bool Eager => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], prevents [b]Heal[/b] of Hero";

        /// <summary>
        /// This override replaces the base keyword list, so Eager is listed here explicitly.
        /// </summary>
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Eager;
            yield return KeywordID.Heal;
        }

        public override IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The buff carries the root's ID, so RemoveGlobalBuffsFromSource can find and lift it
            // later.
            yield return new ApplyGlobalBuff(new PreventHeroHealingBuff(card.iD.value));
        }

        public override IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // The buff is lifted before the base removal actions, so the block does not outlive
            // the root's leaving the board.
            yield return new RemoveGlobalBuffsFromSource(card.iD.value);
            foreach (var a in base.OnTryToRemoveFromBoard(card, context, reason)) yield return a;
        }

        public override IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context)
        {
            // Dropping to zero HP lifts the block too, so either way out of play clears it.
            yield return new RemoveGlobalBuffsFromSource(card.iD.value);
            foreach (var a in base.OnHPReducedToZero(card, hurtType, context)) yield return a;
        }
    }

    public class SacredStatueCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 6;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: add [b]{blasphemy}[/b] to the deck";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // The placeholder is literal text rather than a generated card name.
            yield return ("blasphemy", "Blasphemy");
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("blasphemy");
        }

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context) =>
            AddToDeck(new CardDataID("blasphemy"), location);
    }

    public class PotionShelfCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 3;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: add a random potion to the deck";

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context) =>
            PotionUtils.GetRandomPotions(context.GetRandomSeedForIngameRoom(location.GetSortIndex()), 1, 0).SelectMany(p => AddToDeck(p, location));
    }

    /// <summary>
    /// Each time its timer runs out it raises illusory walls on its free 4-neighbors and starts
    /// again.
    /// </summary>
    public class MirageCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 3;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // A two-turn countdown between wall placements.
            e.AddChannelling(2);
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: place [b]Illusory Walls[/b] on 4-neighboring spots";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Timer;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("illusoryWall");
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The board-location check is needed because the neighbors are read from it below.
            if (!card.isCardFlipped || !card.hasChannelling || !card.hasBoardLocation) yield break;
            yield return new ModifyChannelingAction(card.iD.value, -1);
            // While the counter stays above zero, the turn ends after the decrement.
            if (card.channelling.value > 0) yield break;
            // Only empty 4-neighbor tiles get a wall, and ToList fixes that set before any wall is
            // placed.
            foreach (var l in card.boardLocation.location.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
            {
                yield return PlaceOnTile("illusoryWall", l);
            }
            // Restarts the countdown at the value OnCreate gave it, so walls keep reappearing on
            // later turns.
            yield return new ModifyChannelingAction(card.iD.value, 2, true);
        }
    }

    /// <summary>
    /// A chest that leaves 20 emeralds on its spot when it breaks.
    /// </summary>
    public class RustyChestCardBehavior : BasicBreakablePropCardBehavior
    {
        /// <summary>
        /// Tougher than a barrel, with 9 HP.
        /// </summary>
        protected override int Health => 9;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroyed[/b]: place [b]20 Emeralds[/b] on this spot";

        protected override IEnumerable<IActionData> OnBroken(BoardLocation location, IGameOrSimContext context)
        {
            // The emerald card is created on the chest's former tile.
            yield return PlaceOnTile("emerald20", location);
        }
    }

    /// <summary>
    /// Inherits the 9 HP and the emerald drop, and adds only self-damage each turn.
    /// </summary>
    public class AchingChestCardBehavior : RustyChestCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Loses [b]3 HP[/b] each turn, [b]Destroyed[/b]: place [b]20 Emeralds[/b] on this spot";

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The trailing true is the ignoreArmor flag, as in ProtectorCardBehavior's own
            // HurtTargetAction, so the loss is always 3. From 9 HP the chest is at 0 after three
            // flipped enemy turns.
            if (card.isCardFlipped && card.hasHealth) yield return new HurtTargetAction(card.iD.value, 3, HurtSource.Prop, HurtType.Regular, true);
        }
    }

    /// <summary>
    /// Once two monsters have been defeated after it flipped, it turns into 20 emeralds.
    /// </summary>
    public class BloodyChestCardBehavior : BasicBreakablePropCardBehavior
    {
        protected override int Health => 9;
        /// <summary>
        /// Eager, so it flips at room start and starts counting defeats right away.
        /// </summary>
        protected override bool Eager => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]defeat 2 Monsters[/b]: replace with [b]20 Emeralds[/b]";

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // The counter holds the number of monster defeats still needed.
            e.AddChannelling(2);
            // The interceptor is attached at creation but checks the flipped state itself before
            // it counts.
            e.AddActionInterceptorSource(new IActionInterceptor[] { new BloodyChestActionInterceptor() });
        }
    }

    public class BloodyChestActionInterceptor : IActionInterceptor
    {
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
            a is DestroyCardAction d && context.GameOrSimContext._GetEntityWithID(d.cardID) is { isEnemy: true };

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // A destroyed, off-board, face-down or counterless chest ignores the defeat.
            if (self.isDestroyed || !self.hasBoardLocation || !self.isCardFlipped || !self.hasChannelling) yield break;
            // Starting from 2, the first defeat lowers the counter to 1; the second sees 1, fails
            // this check and swaps the chest for emeralds.
            if (self.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(self.iD.value, -1);
                yield break;
            }
            // The location is read before the destroy action is queued, so the emeralds land where
            // the chest stood.
            var location = self.boardLocation.location;
            // Destroyed with its own reason, BloodyChestTrigger, rather than by damage.
            yield return new DestroyCardAction(self.iD.value, DestroyCardReason.BloodyChestTrigger, false, false);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20"), location, true);
        }
    }
}
