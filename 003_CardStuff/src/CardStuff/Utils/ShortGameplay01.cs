/*
 * Builds the same board layout as RenderTest, with a lance in place of the hammer, and runs a
 * short scripted start. The start sets the window size, gold and keys, waits for the turn to
 * finish and flips two board cards. The private android flag chooses between a portrait and a
 * landscape window and decides whether an extra draw pile card is added.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using Godot;
using Array = Godot.Collections.Array;
using Object = Godot.Object;
using OS = Godot.OS;

namespace CardStuff.Utils
{
    public class ShortGameplay01 : VideoInstanceBuilder
    {
        /// <summary>
        /// This field is only read in this class and never set to true, so the desktop path is
        /// taken: a landscape window and the extra charm card.
        /// </summary>
        private bool android = false;

        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context, 12, 18, "knight",
                BoardLocation.Create(2, 2));
            AddCardEquipped(context, new CardDataID("knife"));
            AddCardEquipped(context, new CardDataID("sword"));
            AddCardEquipped(context, new CardDataID("bodyArmor"));
            AddCardFromHeroDeck(context, new CardDataID("boots"),
                BoardLocation.Create(2, 0));
            AddCardFromHeroDeck(context, new CardDataID("lance"),
                BoardLocation.Create(4, 3));
            AddCardFromHeroDeck(context, new CardDataID("brokenShield"),
                BoardLocation.Create(1, 4));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"),
                BoardLocation.Create(0, 1));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"),
                BoardLocation.Create(3, 0));
            AddCardFromDungeonDeck(context, new CardDataID("orc"),
                BoardLocation.Create(2, 4));
            AddCardFromDungeonDeck(context, new CardDataID("archer"),
                BoardLocation.Create(1, 3));
            AddCardFromDungeonDeck(context, new CardDataID("stronghold"),
                BoardLocation.Create(3, 1));
            AddCardFromOutside(context, new CardDataID("wall"),
                BoardLocation.Create(3, 4));
            AddCardFromOutside(context, new CardDataID("wall"),
                BoardLocation.Create(4, 2));
            AddCardFromOutside(context, new CardDataID("pillar"),
                BoardLocation.Create(1, 1));
            AddCardFromOutside(context, new CardDataID("cellKey"),
                BoardLocation.Create(0, 2));
            AddCardFromOutside(context, new CardDataID("lockedDoor"),
                BoardLocation.Create(0, 4));

            // With android false, subtleBodyCharm is created before the other draw pile cards.
            if (!android)
            {
                CardUtils.CreateCardInDrawPile(context, new CardDataID("subtleBodyCharm"),
                    false);
            }

            CardUtils.CreateCardInDrawPile(context, new CardDataID("sinnersMight"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("arthursPendant"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("theRope"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("thePilgrim"),
                false);
        }

        /// <summary>
        /// theRope, also a draw pile card id here, counts as completed.
        /// </summary>
        internal override string[] CompletedQuests()
        {
            return new[]
            {
                "theRope",
            };
        }

        internal override string[] FailedQuests()
        {
            return new string[0];
        }

        /// <summary>
        /// Dark board location type, the same as RenderTest.
        /// </summary>
        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Dark;
        }

        /// <summary>
        /// Unlike RenderTest, the sequence ends after the flips, with no capture and no quit.
        /// </summary>
        public override IEnumerable<IActionData> Run(VideoGameState vgs,
            GameContext context, Viewport viewport)
        {
            // Portrait 1080x1920 for android and landscape 1920x1080 otherwise, set before any
            // action is yielded.
            if (android)
            {
                OS.WindowSize = new Vector2(1080, 1920);
            }
            else
            {
                OS.WindowSize = new Vector2(1920, 1080);
            }

            context.ReplaceCollectedGold(42);
            context.ReplaceCollectedKeys(3);
            // Statements after this yield run only once the caller resumes the iterator. The
            // lookups expect the skeleton at (3, 0) and the broken shield at (1, 4) from Build,
            // and throw if either location is empty or the entity is not an ICardFlippedEntity.
            yield return WaitUntilTurnDone(context);
            (context._GetCardsWithBoardLocation(
                BoardLocation.Create(3, 0)).First() as ICardFlippedEntity)!.isCardFlipped =
                true;
            (context._GetCardsWithBoardLocation(
                BoardLocation.Create(1, 4)).First() as ICardFlippedEntity)!.isCardFlipped =
                true;
        }
    }
}
