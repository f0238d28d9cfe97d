/*
 * Loot card behaviours that run when the hero collects a card. The three emerald types differ only
 * in Worth: 1, 10 and 20. A cell key animates to the key counter and increments it. Unidentified
 * loot starts a loot find seeded by the card's board position, and a deck inventory card unlocks a
 * starting deck in the meta save. Each of the three OnCollect overrides here destroys the
 * collected card.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Service;
using CardStuff.Utils;

namespace Core.Card
{
    public class Emerald01CardBehavior : BasicGoldLootCardBehavior
    {
        public override int Worth => 1;
    }

    public class Emerald10CardBehavior : BasicGoldLootCardBehavior
    {
        public override int Worth => 10;
    }

    public class Emerald20CardBehavior : BasicGoldLootCardBehavior
    {
        public override int Worth => 20;
    }

    /// <summary>
    /// A small key: it flies to the key counter, and each one opens one cell door.
    /// </summary>
    public class CellKeyCardBehavior : BasicLootCardBehavior
    {
        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The animation starts from the card's screen position, read before the destroy action
            // is queued.
            yield return new AnimatedCollectKeyAction(card.boardLocation.location.CalculateBoardPositionScreen());
            yield return new CollectKeyAction();
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, true);
        }
    }

    /// <summary>
    /// Collecting it finds a trinket: three are offered and the pick joins the deck.
    /// </summary>
    public class UnidentifiedLootCardBehavior : BasicLootCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Find Loot[/b]";

        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The seed offset is read from the board location's sort index before the destroy
            // action is queued, so the offset depends on the cell where the loot lay.
            var seedOffset = card.boardLocation.location.GetSortIndex();
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, true);
            yield return new FindLootAction(true, seedOffset, false);
        }
    }

    /// <summary>
    /// A prisoner's deck: collecting it unlocks that starting deck for its hero.
    /// </summary>
    public class DeckInventoryCardBehavior : BasicLootCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "{deck}";

        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (card.hasDeckInventory)
            {
                // The unlock is written immediately, while the actions are being enumerated,
                // rather than as a queued action. It loads the meta save or a default, adds the
                // deck and saves the result. A card without a deck inventory is only destroyed.
                MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().AddUnlockedDeck(card.deckInventory.deckID));
            }
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, true);
        }

        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            // Without a deck inventory, no "deck" value is supplied for the description.
            if (card.hasDeckInventory) yield return ("deck", StartingDeckBuilder.GetDeckName(card.deckInventory.heroClass, card.deckInventory.deckID));
        }
    }
}
