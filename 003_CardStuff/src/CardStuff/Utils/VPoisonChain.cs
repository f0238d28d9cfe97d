/*
 * Sets up a rogue with two cards in the draw pile, an equipped poisonBow and a board of poison
 * clouds, a bow, enemies and a pillar. Run hides post-processing and sets gold and keys. Inside
 * one OBS recording it makes three clicks, each preceded by a turn wait: the poison cloud at (1,
 * 0), the cell (2, 3) and the wizard at (2, 2). Unlike the other scripts it never warps the mouse,
 * so the first move starts from wherever the cursor already is.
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
    public class VPoisonChain : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                9, 15, "rogue",
                BoardLocation.Create(2, 0)
            );

            // Both draw-pile cards are created before anything is put on the board.
            CardUtils.CreateCardInDrawPile(context, new CardDataID("pierceRing"), false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("augustinsCharm"), false);

            // The poison clouds and bow pass 3 as the second CardDataID argument.
            CardUtils.CreateCardOnBoard(context, new CardDataID("poisonCloud", 3), BoardLocation.Create(1, 0));

            // AddCardEquipped is the only call here without a board location.
            AddCardEquipped(context, new CardDataID("poisonBow", 3));

            CardUtils.CreateCardOnBoard(context, new CardDataID("poisonCloud", 3), BoardLocation.Create(1, 3));
            CardUtils.CreateCardOnBoard(context, new CardDataID("bow", 3), BoardLocation.Create(1, 1));
            CardUtils.CreateCardOnBoard(context, new CardDataID("wizard"), BoardLocation.Create(2, 2));
            CardUtils.CreateCardOnBoard(context, new CardDataID("brute"), BoardLocation.Create(2, 1));
            CardUtils.CreateCardOnBoard(context, new CardDataID("packRat"), BoardLocation.Create(4, 3));
            // The pillar at (4, 2) sits beside the pack rat at (4, 3).
            CardUtils.CreateCardOnBoard(context, new CardDataID("pillar"), BoardLocation.Create(4, 2));
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcess.ForceInvisible = true;

            context.ReplaceCollectedGold(197);
            context.ReplaceCollectedKeys(2);


            yield return new OBSStartRecording();

            // No warp comes first, so this turn wait is the first step after recording starts.
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 0), 0.5f);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            // Build places nothing at (2, 3).
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 0.5f);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            // (2, 2) holds the wizard.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 0.5f);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            // The final turn wait and delay let the last click resolve before recording stops.
            yield return new DelayAction(60);

            yield return new OBSStopRecording();
        }
    }
}
