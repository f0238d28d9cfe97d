/*
 * Scripts a recorded knight clip. Build places the hero with a pillar, body armor, a sleep potion,
 * a hammer, two illusory walls and a hold card, plus two guardians, a mimic and a sentry, and
 * reports two monsters as defeated at start. Run hides the post-process overlay, sets gold to 0
 * and keys to 2, and starts recording. It then steps the mouse across cells, clicking after each
 * turn finishes.
 */
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Nodes;
using Godot;
using System.Collections.Generic;

namespace CardStuff.Utils
{
    public class VCrazyKnight : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            Core.Card.CardUtils.CreateHero(context, 12, 21, "knight", BoardLocation.Create(2, 2));

            AddCardFromOutside(context, new CardDataID("pillar", 0), BoardLocation.Create(0, 2));
            AddCardFromHeroDeck(context, new CardDataID("bodyArmor", 5), BoardLocation.Create(2, 0));
            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("intimidationRing", 0));

            AddCardFromHeroDeck(context, new CardDataID("potionOfSleep", 0), BoardLocation.Create(1, 1));
            AddCardFromHeroDeck(context, new CardDataID("battleHammer", 3), BoardLocation.Create(1, 2));

            AddCardFromOutside(context, new CardDataID("illusoryWall", 0), BoardLocation.Create(2, 4));
            AddCardFromOutside(context, new CardDataID("illusoryWall", 0), BoardLocation.Create(1, 3));

            AddCardFromHeroDeck(context, new CardDataID("hold", 4), BoardLocation.Create(3, 4));


            AddCardFromDungeonDeck(context, new CardDataID("guardian", 0), BoardLocation.Create(1, 4));
            AddCardFromDungeonDeck(context, new CardDataID("guardian", 0), BoardLocation.Create(0, 3));
            AddCardFromDungeonDeck(context, new CardDataID("mimic", 0), BoardLocation.Create(2, 3));
            AddCardFromDungeonDeck(context, new CardDataID("sentry", 0), BoardLocation.Create(3, 2));
        }

        public override int NumMonstersToDefeatAtStart()
        {
            return 2;
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            var postProcessNode = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcessNode.ForceInvisible = true;

            context.ReplaceCollectedGold(0);
            context.ReplaceCollectedKeys(2);

            yield return new OBSStartRecording();
            yield return new DelayAction(2 * 60); // show playrig cards

            // KILL GUARDIAN ON MIDDLE
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 0));
            // Waiting before every click keeps it from landing while the previous turn still
            // resolves.
            yield return WaitUntilTurnDone(context);

            yield return new ClickMouseAction(viewport);
            // Moves take 0.2 here, so the cursor travels quickly between cards.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 2), 0.2f);
            yield return WaitUntilTurnDone(context);

            yield return new ClickMouseAction(viewport);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 3), 0.2f);
            yield return WaitUntilTurnDone(context);

            yield return new ClickMouseAction(viewport);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 0.2f);
            yield return WaitUntilTurnDone(context);

            yield return new ClickMouseAction(viewport);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 0.2f);
            yield return WaitUntilTurnDone(context);

            // KILL SENTRY
            yield return new OBSStartRecording();

            // After the pause the click hits (2,3), the cell hovered last, where Build placed the
            // mimic.
            yield return new DelayAction(1 * 60);
            yield return new ClickMouseAction(viewport);
            // This final wait lets that turn finish before the recording stops.
            yield return WaitUntilTurnDone(context);

            yield return new OBSStopRecording();
        }

    }
}
