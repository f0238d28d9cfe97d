/*
 * Stages a fixed mage board for a screenshot. Build places the hero, three equipped items,
 * draw-pile cards, and board cards taken from the hero deck, the dungeon deck or outside, while
 * the quest and board-type overrides set UI details. Run forces the pixel-art scale and window
 * size given to the constructor, sets gold and keys, hovers the mouse over a card, and waits for
 * the turn to settle. It then forces the hero move path visible and saves a screenshot of the
 * viewport.
 */
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Godot;
using System.Collections.Generic;

namespace CardStuff.Utils
{
    public class Screenshot03 : VideoInstanceBuilder
    {
        private int screenWidth;
        private int screenHeight;
        /// <summary>
        /// Passed through to Invariants.ForcePixelartScale in Run. The constructor default is -1.
        /// </summary>
        private readonly int forcePixelartScale;

        public Screenshot03(int screenWidth, int screenHeight, int forcePixelartScale = -1)
        {
            this.screenWidth = screenWidth;
            this.screenHeight = screenHeight;
            this.forcePixelartScale = forcePixelartScale;
        }

        public override void Build(VideoGameState vgs, GameContext context)
        {
            Core.Card.CardUtils.CreateHero(context, 9, 15, "mage", BoardLocation.Create(2, 1));

            AddCardEquipped(context, new CardDataID("noviceWand", 0));
            AddCardEquipped(context, new CardDataID("apprenticeRobe", 0));
            AddCardEquipped(context, new CardDataID("strangeRobe", 0));

            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("equivalenceRing", 0));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("staffArtisan", 0));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("phoenixCharm", 0));

            // Board cards come from three sources, each with its own helper, so a card's origin
            // depends on which helper places it.
            AddCardFromDungeonDeck(context, new CardDataID("coelescus", 0), BoardLocation.Create(2, 3));

            AddCardFromOutside(context, new CardDataID("potionShelf", 0), BoardLocation.Create(0, 0));
            AddCardFromHeroDeck(context, new CardDataID("blinkPotion", 0), BoardLocation.Create(0, 1));
            AddCardFromDungeonDeck(context, new CardDataID("wizard", 0), BoardLocation.Create(0, 2));
            AddCardFromHeroDeck(context, new CardDataID("meteor", 0), BoardLocation.Create(0, 4));
            AddCardFromOutside(context, new CardDataID("pillar", 0), BoardLocation.Create(1, 4));
            AddCardFromHeroDeck(context, new CardDataID("apprenticeRobe", 0), BoardLocation.Create(2, 4));

            AddCardFromHeroDeck(context, new CardDataID("unstableEnergy"), BoardLocation.Create(3, 0));
            AddCardFromHeroDeck(context, new CardDataID("mimicStaff"), BoardLocation.Create(3, 3));
            AddCardFromDungeonDeck(context, new CardDataID("mimic", 0), BoardLocation.Create(4, 1));
            AddCardFromDungeonDeck(context, new CardDataID("zombie"), BoardLocation.Create(4, 4));

            // Duplicate ids each create a separate draw-pile card, so the pile gets four skeletons
            // and three swords.
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("zealot"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("propHater"));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("abstinence", 0));
        }

        /// <summary>
        /// Matches the abstinence card placed in the draw pile above.
        /// </summary>
        internal override string[] CompletedQuests()
        {
            // give some color to UI
            return new string[] { "abstinence" };
        }

        internal override string[] FailedQuests()
        {
            return new string[] { };
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        /// <summary>
        /// Run is an iterator, so nothing here runs until enumeration starts. The scale, window
        /// size and counters are set at that point, before the first yielded action.
        /// </summary>
        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            global::Base.Utils.Invariants.ForcePixelartScale = forcePixelartScale;
            OS.WindowSize = new Vector2(screenWidth, screenHeight);
            context.ReplaceCollectedGold(37);
            context.ReplaceCollectedKeys(3);

            // The mouse is parked over card (1,3) before the wait, so the hover state is in place
            // when the turn finishes.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 3));
            yield return WaitUntilTurnDone(context);

            // Set only after the turn is done and followed by a delay of 10, so the move path has
            // time to draw before the capture.
            HeroMovePathNode.ForceShow = true;
            yield return new DelayAction(10);

            // The save runs only when enumeration resumes after the final delay; it yields no
            // action of its own.
            ScreenshotUtils.Save(viewport, true);
        }
    }
}
