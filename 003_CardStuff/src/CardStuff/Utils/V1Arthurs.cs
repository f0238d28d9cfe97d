/*
 * Builds a knight scene with three cards seeded into the draw pile, a flipped card in hero gear,
 * and sentries, skeletons, barrels, gear and stairs on the board. BoardLocationType gives the
 * board a stone surface. Run hides the post-process layer and sets the gold and key counts. It
 * then records a single click on the sentry between OBS start and stop actions, waiting for turns
 * to finish before and after the click.
 */
using Base.Board;
using Base.Card;
using Core.Card;
using System.Collections.Generic;
using CardStuff.Nodes;
using Base.Utils;
using Godot;
using CardStuff.Action;
using Action;

namespace CardStuff.Utils
{
    public class V1Arthurs : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                15, 18, "knight",
                BoardLocation.Create(0, 2)
            );

            // The final false argument is passed the same way for all three draw-pile cards.
            CardUtils.CreateCardInDrawPile(context, new CardDataID("arthursPendant"), false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("bhimasRing"), false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("frenzy"), false);
            {
                // The card is created, then moved into the hero's gear, and only after that marked
                // flipped through isCardFlipped.
                var flippedShortbow = CardUtils.CreateCard(context, new CardDataID("highlander"));
                CardUtils.MoveCardToHeroGear(flippedShortbow, context, false);
                flippedShortbow.isCardFlipped = true;
            }

            // The sentry at (3, 2) is the cell Run clicks.
            AddCardFromDungeonDeck(context, new CardDataID("sentry"), BoardLocation.Create(3, 2));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(1, 3));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(3, 1));

            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(3, 0));
            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(0, 1));

            AddCardFromOutside(context, new CardDataID("stairs"), BoardLocation.Create(4, 4));

            AddCardFromHeroDeck(context, new CardDataID("majesticArmor"), BoardLocation.Create(3, 3));
            AddCardFromHeroDeck(context, new CardDataID("helmet"), BoardLocation.Create(4, 2));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(4, 1));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(4, 0));
            AddCardFromOutside(context, new CardDataID("toArms"), BoardLocation.Create(1, 0));
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(4, 3));
            AddCardFromHeroDeck(context, new CardDataID("fireColumn"), BoardLocation.Create(2, 0));
        }

        /// <summary>
        /// This override chooses the location type for the board; builders that don't override it,
        /// such as V0 and VFindLoot, keep the base choice.
        /// </summary>
        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            // The node path is resolved from the viewport, so it has to match the scene tree.
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            // This runs before the first yield, so the overlay is hidden before recording starts.
            postProcess.ForceInvisible = true;

            context.ReplaceCollectedGold(17);
            context.ReplaceCollectedKeys(1);


            yield return new OBSStartRecording();

            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5));

            // The mouse warps to row 5, outside Build's 0 to 4 range, and the script waits for the
            // opening turn before moving.
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 2), 0.5f);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            // The trailing delay keeps the outcome on screen before recording stops.
            yield return new DelayAction(60);

            yield return new OBSStopRecording();
        }
    }
}
