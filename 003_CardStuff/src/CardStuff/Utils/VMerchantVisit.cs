/*
 * Places a rogue, a merchant at (2, 2) and two pillars, then records a visit. The recording clicks
 * the merchant, moves to a point half a card to the left of the pillar at (1, 1) and clicks, then
 * clicks the hero's cell at (4, 2). Post-processing is hidden, and gold and keys are set before
 * recording starts.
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
    public class VMerchantVisit : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                9, 15, "rogue",
                BoardLocation.Create(4, 2)
            );
            // (2, 2) is the merchant cell that Run clicks first.
            CardUtils.CreateCardOnBoard(context, new CardDataID("merchant"), BoardLocation.Create(2, 2));

            CardUtils.CreateCardOnBoard(context, new CardDataID("pillar"), BoardLocation.Create(1, 1));
            CardUtils.CreateCardOnBoard(context, new CardDataID("pillar"), BoardLocation.Create(1, 3));
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcess.ForceInvisible = true;

            // A gold count of 197 is set before the merchant is opened.
            context.ReplaceCollectedGold(197);
            context.ReplaceCollectedKeys(2);

            yield return new OBSStartRecording();
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5));
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 0.5f);
            yield return new DelayAction(20);
            yield return new ClickMouseAction(viewport);
            // The cursor returns to the same cell after the first click, and there is no turn wait
            // in between.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 0.5f);
            yield return new DelayAction(20);
            // The offset is the card size times (0.5, 0); with a card w wide this shifts the point
            // w/2 to the left of the position returned for (1, 1) and leaves y unchanged.
            yield return new MoveMouseAction(viewport, ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(1, 1)) - Invariants.CardSizeScreen * new Vector2(0.5f, 0), 0.5f);
            yield return new DelayAction(10);
            yield return new ClickMouseAction(viewport);
            yield return new DelayAction(10);
            // This move uses the raw board position of the hero's cell, not
            // GoodMouseHoverPositionForCard.
            yield return new MoveMouseAction(viewport, ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(4, 2)), 0.5f);
            yield return new DelayAction(10);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            // The hold here is 180, longer than the 60 used by the other recordings.
            yield return new DelayAction(180);
            yield return new OBSStopRecording();
        }
    }
}
