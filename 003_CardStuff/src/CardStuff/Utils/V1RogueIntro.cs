/*
 * Scripts a recorded rogue clip. Build places the hero, a bow in the draw pile, an archer and a
 * mummy, a pillar and two walls, and a poisoned dagger and a cap of healing on the board. Run
 * hides the post-process overlay, sets gold and keys, and starts OBS recording once the first turn
 * has settled. It then clicks four cells with waits between them before stopping the recording.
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
    public class V1RogueIntro : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            Core.Card.CardUtils.CreateHero(context, 12, 21, "rogue", BoardLocation.Create(2, 2));

            Core.Card.CardUtils.CreateCardInDrawPile(context, new CardDataID("bow", 0));

            AddCardFromDungeonDeck(context, new CardDataID("archer", 0), BoardLocation.Create(2, 3));
            AddCardFromDungeonDeck(context, new CardDataID("mummy", 0), BoardLocation.Create(3, 2));

            AddCardFromOutside(context, new CardDataID("pillar", 0), BoardLocation.Create(1, 3));
            AddCardFromOutside(context, new CardDataID("wall", 0), BoardLocation.Create(1, 4));
            AddCardFromOutside(context, new CardDataID("wall", 0), BoardLocation.Create(2, 0));

            AddCardFromHeroDeck(context, new CardDataID("poisonedDagger", 0), BoardLocation.Create(1, 1));
            AddCardFromHeroDeck(context, new CardDataID("capOfHealing", 0), BoardLocation.Create(2, 1));

        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            // The node path is resolved from the viewport, so this builder depends on the ingame
            // scene containing IngameScene/PostProcess.
            var postProcessNode = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcessNode.ForceInvisible = true;

            context.ReplaceCollectedGold(17);
            context.ReplaceCollectedKeys(1);

            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 0));
            yield return WaitUntilTurnDone(context);
            // Recording starts only after the opening turn is done, so setup is not captured.
            yield return new OBSStartRecording();
            yield return new DelayAction(30);

            //KILL ARCHER WITH POISON
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 1), 0.5f);
            yield return new ClickMouseAction(viewport);

            yield return new DelayAction(30);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 2), 0.5f);
            yield return WaitUntilTurnDone(context);
            yield return new ClickMouseAction(viewport);
            yield return new DelayAction(30);

            //KILL MUMMY WITH BOW, GETTING IT FROM DECK
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 1), 1);
            yield return WaitUntilTurnDone(context);
            yield return new ClickMouseAction(viewport);

            yield return new DelayAction(30);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 1);
            yield return WaitUntilTurnDone(context);
            yield return new ClickMouseAction(viewport);
            // This final wait lets the last click's turn play out before the closing delay and the
            // stop.
            yield return WaitUntilTurnDone(context);

            yield return new DelayAction(30);
            yield return new OBSStopRecording();
        }

    }
}
