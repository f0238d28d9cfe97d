/*
 * In-combat vendors that share one interaction. The base class yields a wait while a popup handles
 * the talk entity, then charges the recorded gold and passes the chosen cards to OnDeal.
 * Subclasses decide what is offered, through Offers, and what happens to the chosen cards: adding
 * them, upgrading them, removing them, or swapping them for random gear or trinkets. Random offers
 * use a seed built from the run's floor seed and mezzanine number. Removal and upgrade touch both
 * the permanent deck and any copy already shown in the draw pile or trinket area.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// A vendor: talking to it opens the popup that IngameScene's TalkToVendorSystem links to its
    /// ID. The turn waits until the popup is confirmed, then the gold spent is paid and the chosen
    /// cards are dealt with.
    /// </summary>
    public abstract class BasicVendorCardBehavior : BasicInCombatNPCCardBehavior
    {
        /// <summary>
        /// The cards for sale, or null for a vendor that works on the hero's own cards.
        /// </summary>
        protected virtual CardDataID[] Offers(DungeonRunState drs) => null;

        protected abstract IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context);

        protected override IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var drs = GameStateService._GetDungeonRunOrDefault();
            // A temporary entity carries the exchange. After the wait, spentMoney and
            // affectedCards are read back from this same entity, so whatever handles the talk
            // writes its result there.
            var talk = context._CreateEntity();
            var offers = Offers(drs);
            if (offers != null) talk.AddAffectedCards(offers);
            talk.AddTalkToNPC(card.card.data);
            // Nothing below runs until the TalkToNPC component has been removed from the talk
            // entity.
            yield return new DelayUntilAction(() => !talk.hasTalkToNPC);
            var location = card.boardLocation.location;
            // Gold is charged only when a positive amount was recorded; a missing or zero value
            // charges nothing.
            if (talk.hasSpentMoney && talk.spentMoney.value > 0) yield return new LoseGoldAction(talk.spentMoney.value, location);
            // With no affected cards, OnDeal gets an empty array, so a talk that ends with no
            // choice deals nothing.
            foreach (var a in OnDeal(talk.hasAffectedCards ? talk.affectedCards.cardIDs : new CardDataID[0], drs, location, context)) yield return a;
            // The talk entity is destroyed only after all of OnDeal's actions have been yielded.
            talk.isDestroyed = true;
        }

        /// <summary>
        /// Repeated calls with the same floor seed and mezzanine number get the same seed.
        /// </summary>
        protected static int Seed(DungeonRunState drs) => MyRandom.DeriveSeed(drs.FloorSeed, drs.MezzanineNumber);

        protected static CardDataID[] RandomGear(int num, DungeonRunState drs, CardDataID[] hardBanned) =>
            LootDropUtils.GetRandomEquipmentCards(num, drs.NonLoopingFloor, drs.HeroClass, drs.Deck, Seed(drs),
                DungeonRunBuilder.LootLevel(drs.TargetID, drs.NonLoopingFloor), hardBanned, drs.BanishedCards).ToArray();

        protected static CardDataID[] RandomTrinkets(int num, DungeonRunState drs, CardDataID[] hardBanned) =>
            LootDropUtils.GetRandomTrinketCards(num, drs.HeroClass, drs.Deck, Seed(drs), hardBanned, drs.BanishedCards).ToArray();

        /// <summary>
        /// Each card goes through BasicBreakablePropCardBehavior.AddToDeck at the vendor's
        /// location.
        /// </summary>
        protected static IEnumerable<IActionData> AddAll(IEnumerable<CardDataID> cards, BoardLocation location) =>
            cards.SelectMany(c => BasicBreakablePropCardBehavior.AddToDeck(c, location));

        /// <summary>
        /// Takes one copy out of the run's deck and out of the piles shown this room.
        /// </summary>
        protected static IEnumerable<IActionData> RemoveFromDeck(CardDataID id, IGameOrSimContext context)
        {
            yield return new PermanentlyRemoveCardFromDeckAction(id);
            var shown = ShownCard(id, context);
            // The deck loses one copy even when no copy is shown. At most one shown copy is
            // destroyed per call.
            if (shown != null) yield return new DestroyCardAction(shown.iD.value, DestroyCardReason.Other, true, false, true);
        }

        /// <summary>
        /// Only the draw pile and trinket area are searched, and destroyed entities are skipped.
        /// </summary>
        protected static IGameOrSimEntity ShownCard(CardDataID id, IGameOrSimContext context) =>
            context._GetCardsWithCardArea(CardArea.HeroDrawPile).Concat(context._GetCardsWithCardArea(CardArea.Trinkets))
                .FirstOrDefault(c => !c.isDestroyed && c.card.data == id);
    }

    /// <summary>
    /// Sells four cards of the hero's gear; the first is on sale.
    /// </summary>
    public class MerchantCardBehavior : BasicVendorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Buy cards";
        protected override CardDataID[] Offers(DungeonRunState drs) => RandomGear(4, drs, new CardDataID[0]);
        protected override IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context) => AddAll(cards, location);
    }

    public class ApothecaryCardBehavior : MerchantCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Buy potions";
        protected override CardDataID[] Offers(DungeonRunState drs) => PotionUtils.GetRandomPotions(Seed(drs), 3, 0).ToArray();
    }

    public class PeddlerCardBehavior : MerchantCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Buy trinkets...?";
        protected override CardDataID[] Offers(DungeonRunState drs) => RandomTrinkets(3, drs, new CardDataID[0]);
    }

    /// <summary>
    /// Raises each chosen card of the deck by one upgrade.
    /// </summary>
    public class CardsmithCardBehavior : BasicVendorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Upgrade[/b] cards";

        protected override IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context)
        {
            foreach (var id in cards)
            {
                yield return new PermanentlyRemoveCardFromDeckAction(id);
                // The new ID keeps BaseID and adds 1 to QualityModifier, so quality 0 becomes 1. A
                // shown copy is upgraded in place rather than replaced.
                yield return new PermanentlyAddCardToDeckAction(new CardDataID(id.BaseID, id.QualityModifier + 1));
                var shown = ShownCard(id, context);
                if (shown != null) yield return new UpgradeCardAction(shown.iD.value, 1);
            }
        }
    }

    public class PyromaniacCardBehavior : BasicVendorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Remove[/b] cards";
        protected override IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context) =>
            cards.SelectMany(id => RemoveFromDeck(id, context));
    }

    /// <summary>
    /// Only the text differs from PyromaniacCardBehavior; dealing is the same removal.
    /// </summary>
    public class CollectorCardBehavior : PyromaniacCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Remove upgraded[/b] cards";
    }

    /// <summary>
    /// Each chosen card leaves the deck and a random card of the hero's gear takes its place.
    /// </summary>
    public class TraderCardBehavior : BasicVendorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Trade[/b] own cards for random other ones";
        /// <summary>
        /// Removals come first. Then as many random gear cards as were traded are added, with the
        /// traded IDs passed as hardBanned. For example, trading two cards yields two new gear
        /// cards.
        /// </summary>
        protected override IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context) =>
            cards.SelectMany(id => RemoveFromDeck(id, context)).Concat(AddAll(RandomGear(cards.Length, drs, cards), location));
    }

    public class JewelerCardBehavior : BasicVendorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Remove a trinket[/b], [b]gain another one[/b]";
        /// <summary>
        /// This works the same as the trader, but with trinkets: trading one trinket removes it and
        /// adds one random trinket, with the traded ID passed as hardBanned.
        /// </summary>
        protected override IEnumerable<IActionData> OnDeal(CardDataID[] cards, DungeonRunState drs, BoardLocation location, IGameOrSimContext context) =>
            cards.SelectMany(id => RemoveFromDeck(id, context)).Concat(AddAll(RandomTrinkets(cards.Length, drs, cards), location));
    }
}
