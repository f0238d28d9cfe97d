/*
 * Sets up a mage with one unidentified loot card two cells away. Run hides post-processing and
 * sets gold and keys. It then records the cursor moving to the loot, pausing and clicking it.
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
    public class VFindLoot : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                12, 12, "mage",
                BoardLocation.Create(2, 0)
            );

            // (2, 2) is the cell Run clicks.
            CardUtils.CreateCardOnBoard(context, new CardDataID("unidentifiedLoot"), BoardLocation.Create(2, 2));

        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcess.ForceInvisible = true;

            context.ReplaceCollectedGold(27);
            context.ReplaceCollectedKeys(1);

            yield return new OBSStartRecording();
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5));
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 0.5f);
            // The delay lets the hover show before the click.
            yield return new DelayAction(20);
            yield return new ClickMouseAction(viewport);
            // There is no turn wait after the click, only this fixed delay before recording stops.
            yield return new DelayAction(90);
            yield return new OBSStopRecording();
        }
    }
}
