/*
 * Records a short clip of a rogue facing a banshee flanked by two armored orcs, with walls and an
 * emerald card on the back row. Build places every card directly on the board. Run hides the
 * post-process overlay, starts recording, waits for the turn, and stops after a delay.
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
    public class VBansheeEnd : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            Core.Card.CardUtils.CreateHero(context, 9, 21, "rogue", BoardLocation.Create(2, 1));

            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("banshee", 0), BoardLocation.Create(2, 3));

            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("armoredOrc", 0), BoardLocation.Create(1, 3));
            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("armoredOrc", 0), BoardLocation.Create(3, 3));

            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("wall", 0), BoardLocation.Create(0, 4));
            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("wall", 0), BoardLocation.Create(4, 4));

            Core.Card.CardUtils.CreateCardOnBoard(context, new CardDataID("emerald20", 0), BoardLocation.Create(2, 4));
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            var postProcessNode = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcessNode.ForceInvisible = true;
            
            // (5,4) lies beyond columns 0 to 4 used in Build, so the mouse hovers a position with
            // no card.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(5, 4));
            // Recording starts before the turn wait, so the opening turn is captured.
            yield return new OBSStartRecording();
            yield return WaitUntilTurnDone(context);

            yield return new DelayAction(1 * 60);
            yield return new OBSStopRecording();

        }

    }
}
