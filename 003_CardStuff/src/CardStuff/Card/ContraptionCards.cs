/*
 * Defines contraption cards that vanish once activated, all sharing one activation path in the
 * abstract base. That path is an optional quick-turn flag, then the subclass's BeforeRemoved
 * actions while the card still exists, then the card's destruction, then AfterRemoved actions at
 * the spot it held. Subclasses choose their effect by overriding Eager, IsQuickActivate,
 * HasOmniInteract, interaction gating and those two hooks. The effects are pushing, teleporting,
 * damage, paying or gaining emeralds, spending keys, adding cards to the deck, saving a meta
 * trigger, or walling up other doors. Description placeholders are hard-coded beside matching
 * literals in the actions, so both must change together.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// Removed once activated. Quick ones give the monsters no turn; Eager ones flip as soon as the
    /// room starts.
    /// </summary>
    public abstract class BasicRemovedContraptionCardBehavior : BasicContraptionCardBehavior
    {
        /// <summary>
        /// When true, the card flips itself at room start and lists the Eager keyword.
        /// </summary>
        protected virtual bool Eager => false;

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Quick turn is requested before anything else, so the activation's own actions
            // already run under it.
            if (IsQuickActivate) yield return new SetQuickTurnAction(true);
            // This is read before the destroy action because AfterRemoved receives only this
            // location, not the card.
            var location = card.boardLocation.location;
            foreach (var a in BeforeRemoved(hero, card, context)) yield return a;
            // The destroy sits between the two hooks. BeforeRemoved can still use the card's ID
            // and location, and AfterRemoved acts on the spot the card held.
            yield return new DestroyCardAction(card.iD.value);
            foreach (var a in AfterRemoved(hero, location, context)) yield return a;
        }

        protected virtual IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        protected virtual IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// The keyword list mirrors the two flags, so a card with neither flag returns no keywords.
        /// </summary>
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (Eager) yield return KeywordID.Eager;
            if (IsQuickActivate) yield return KeywordID.QuickInteract;
        }

        public override IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Cards that are already flipped are skipped, so a card that is face-up at room start
            // gets no second flip.
            if (Eager && !card.isCardFlipped) yield return new FlipCardAction(card.iD.value, true);
        }
    }

    /// <summary>
    /// Slides away from the hero, pushing what it hits, and is gone.
    /// </summary>
    public class PushWallCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override bool IsQuickActivate => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Quick Activate[/b]: [b]push for 3[/b], remove";

        protected override IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The direction runs from the hero's spot to the card's spot, so the push goes away
            // from the hero. The strength is 3, matching "push for 3" in the text.
            yield return new PushAction(card.iD.value, 3, BoardUtils.GetCardinalDirection(hero.boardLocation.location, card.boardLocation.location));
        }
    }

    public class SecretTunnelCardBehavior : BasicRemovedContraptionCardBehavior
    {
        /// <summary>
        /// Eager and omni-interact together mean the tunnel flips at room start and, per its text,
        /// can be activated from anywhere.
        /// </summary>
        protected override bool Eager => true;
        protected override bool HasOmniInteract => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Activate from anywhere[/b]: remove, teleport Hero to this spot";

        protected override IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context)
        {
            // This runs after the destroy, so the hero teleports onto the spot the tunnel held.
            yield return new MoveCardOnBoardAction(hero.iD.value, location, MoveReason.Teleport);
        }
    }

    public class IllusoryWallCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override bool IsQuickActivate => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Quick Activate[/b]: dissolves";
    }

    public class NarrowTunnelCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Activate[/b]: dissolves, add 2 [b]{claustrophobia}[/b] to the deck";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("claustrophobia", "Claustrophobia");
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("claustrophobia");
        }

        /// <summary>
        /// Two AddToDeck sequences are concatenated, one per Claustrophobia copy, and both start
        /// from the tunnel's former spot.
        /// </summary>
        protected override IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context) =>
            BasicBreakablePropCardBehavior.AddToDeck(new CardDataID("claustrophobia"), location)
                .Concat(BasicBreakablePropCardBehavior.AddToDeck(new CardDataID("claustrophobia"), location));
    }

    public class SpikesCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Activate[/b]: remove, take [b]{damage} damage[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", 6);
        }

        protected override IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context)
        {
            // Damage 6 is written here and in the placeholder, so change both together.
            yield return new HurtTargetAction(hero.iD.value, 6, HurtSource.Contraption);
        }
    }

    /// <summary>
    /// Remembers, for this tower, difficulty and hero, that the next run may skip Floor I.
    /// </summary>
    public class RopeCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Activate[/b]: option to skip the fight on [b]Floor I[/b] in the next run";

        protected override IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The trigger name is built from the current run's target ID, difficulty and hero
            // class, so each combination of the three gets its own trigger.
            var drs = GameStateService._GetDungeonRunOrDefault();
            // Loads, extends and saves the meta save when enumeration reaches this line. The
            // method yields no actions; this write is its only effect.
            MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().AddMiscTrigger(TheRopeQuestTemplate.BuildTriggerName(drs.TargetID, drs.Difficulty, drs.HeroClass)));
            yield break;
        }
    }

    public class HerotrapCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Activate[/b]: lose [b]{damage} HP[/b], gain [b]{emeralds} Emeralds[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", 5);
            yield return ("emeralds", 20);
        }

        protected override IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context)
        {
            // The literals 5 and 20 must match the placeholders above. The emerald gain is shown
            // at the screen position of the card's former spot.
            yield return new HurtTargetAction(hero.iD.value, 5, HurtSource.Contraption, HurtType.Regular, true);
            yield return new CollectGoldAction(20, location.CalculateBoardPositionScreen());
        }
    }

    /// <summary>
    /// Opens only for a hero who can pay its price.
    /// </summary>
    public class PaywallCardBehavior : BasicRemovedContraptionCardBehavior
    {
        /// <summary>
        /// A single price is used by the placeholder, the gate and the payment, so the three cannot
        /// drift apart.
        /// </summary>
        private const int Price = 30;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Activate[/b]: dissolves after paying [b]{emeralds} Emeralds[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("emeralds", Price);
        }

        /// <summary>
        /// The door is offered only with at least 30 collected gold. With 29 it returns null; with
        /// 30 it falls through to the base path check.
        /// </summary>
        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) =>
            context.CollectedGoldEntity.collectedGold.value >= Price ? base.AllowsInteractionVia(card, currentWeapon, currentSpell, context) : null;

        protected override IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Payment happens in BeforeRemoved, while the card still stands at its location.
            yield return new LoseGoldAction(Price, card.boardLocation.location);
        }
    }

    public class StrangeChestCardBehavior : BasicRemovedContraptionCardBehavior
    {
        protected override bool Eager => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Eager[/b], [b]Activate[/b]: remove, place [b]10 Emeralds[/b] on this spot?";

        protected override IEnumerable<IActionData> AfterRemoved(IGameOrSimEntity hero, BoardLocation location, IGameOrSimContext context)
        {
            // The emerald card is created after the destroy, on the spot the chest occupied.
            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald10"), location, true);
        }
    }

    /// <summary>
    /// Of two either doors only one opens: opening one walls up the other.
    /// </summary>
    public class EitherDoorCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Open[/b]: turn the other [b]Either Door[/b] into a [b]Wall[/b]";

        protected override IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // ToList snapshots the other eitherDoor cards before any action is yielded, so the
            // loop runs over a fixed set. Every other eitherDoor on the board is walled up, not
            // just one.
            foreach (var other in context._GetCardsWithCardArea(CardArea.Board)
                         .Where(c => c != card && c.hasBoardLocation && c.card.data.BaseID == "eitherDoor").ToList())
            {
                // The location is read before the destroy so the wall can be created on the same
                // spot.
                var location = other.boardLocation.location;
                yield return new DestroyCardAction(other.iD.value, DestroyCardReason.Other, true, false);
                yield return new CreateCardAtBoardLocationAction(new CardDataID("wall"), location, true);
            }
        }
    }

    /// <summary>
    /// A prison cell's door: a small key opens it.
    /// </summary>
    public class CellDoorCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Small Key[/b] required";

        /// <summary>
        /// The door is offered only while at least one key is held; with 0 keys it returns null.
        /// </summary>
        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) =>
            context.CollectedKeysEntity.collectedKeys.value > 0 ? base.AllowsInteractionVia(card, currentWeapon, currentSpell, context) : null;

        protected override IEnumerable<IActionData> BeforeRemoved(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The animation action comes before the key is spent.
            yield return new AnimateSpendKeyAction(card.boardLocation.location.CalculateBoardPositionScreen());
            yield return new SpendKeyAction();
        }
    }

    /// <summary>
    /// The cell that stays shut: nothing opens it.
    /// </summary>
    public class BarredDoorCardBehavior : BasicRemovedContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        /// <summary>
        /// Always returns null, whatever the base would offer.
        /// </summary>
        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) => null;
    }
}
