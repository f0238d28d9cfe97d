/*
 * Places a knight next to a sword, a pillar and an emerald card, plus two cards built with a
 * second CardDataID argument. BoardLocationType returns a stone surface. Run hides post-processing
 * and sets gold and keys. It then records one click on the emerald at (2, 3), waits for that turn
 * and holds the result before stopping.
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
    public class VGrabMoney : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                18, 21, "knight",
                BoardLocation.Create(0, 2)
            );

            CardUtils.CreateCardOnBoard(context, new CardDataID("emerald20"), BoardLocation.Create(2, 3));
            CardUtils.CreateCardOnBoard(context, new CardDataID("pillar"), BoardLocation.Create(1, 3));
            CardUtils.CreateCardOnBoard(context, new CardDataID("sword"), BoardLocation.Create(0, 3));
            // Both fatigue and majesticArmor use the two-argument CardDataID form, unlike the
            // other cards here.
            CardUtils.CreateCardOnBoard(context, new CardDataID("fatigue", 1), BoardLocation.Create(1, 4));
            CardUtils.CreateCardOnBoard(context, new CardDataID("majesticArmor", 1), BoardLocation.Create(3, 2));


        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcess.ForceInvisible = true;

            context.ReplaceCollectedGold(42);
            context.ReplaceCollectedKeys(2);

            yield return new OBSStartRecording();

            // Row -1 lies outside the 0 to 4 range Build uses, so the cursor starts off the placed
            // cards; other builders start at row 5 instead.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(3, -1));

            yield return WaitUntilTurnDone(context);
            // The target is the emerald placed at (2, 3).
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 0.3f);
            yield return new ClickMouseAction(viewport);

            // Waiting for the turn after the click lets its effects finish before the fixed delay.
            yield return WaitUntilTurnDone(context);
            yield return new DelayAction(60);

            yield return new OBSStopRecording();
        }
    }
}
