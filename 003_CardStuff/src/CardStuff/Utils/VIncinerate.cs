/*
 * Records a mage at (2, 0) clicking the incinerate card at (2, 2) on a stone board with a sentry,
 * a mummy and a skeleton. Gold 173 and keys 2 are set before recording starts. Run clicks only
 * once. After the click it waits 30 and moves the pointer to (2, 5), then waits for the turn and a
 * further delay before stopping.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using CardStuff.Nodes;
using Godot;
using Godot.Collections;
using Array = Godot.Collections.Array;
using Object = Godot.Object;

namespace CardStuff.Utils
{
    public class VIncinerate : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context, 14, 18, "mage", BoardLocation.Create(2, 0));
            AddCardFromHeroDeck(context, new CardDataID("incinerate", 1), BoardLocation.Create(2, 2));
            
            AddCardFromDungeonDeck(context, new CardDataID("sentry"), BoardLocation.Create(0, 3));
            AddCardFromDungeonDeck(context, new CardDataID("mummy"), BoardLocation.Create(3, 3));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(2, 4));
            
            AddCardFromOutside(context, new CardDataID("xBarrel"), BoardLocation.Create(1, 4));
            AddCardFromOutside(context, new CardDataID("pillar"), BoardLocation.Create(3, 0));
            AddCardFromOutside(context, new CardDataID("rustyChest"), BoardLocation.Create(1, 3));
            
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(1, 0));
            AddCardFromHeroDeck(context, new CardDataID("brokenShield"), BoardLocation.Create(0, 1));
            AddCardFromHeroDeck(context, new CardDataID("vanity"), BoardLocation.Create(0, 0));

        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;
            context.ReplaceCollectedGold(173);
            context.ReplaceCollectedKeys(2);
            
            // The start position (3, 5) and the later target (2, 5) both lie outside the 0 to 4
            // range used by every card location in Build.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(3, 5));

            yield return WaitUntilTurnDone(context);
            
            yield return new OBSStartRecording();

            yield return DelayUntilTime(context, 5f, minTicks: 0);
            // The int 1 converts to a float duration, making this the slowest move in the script.
            // The DelayAction(10) that follows pauses before the click.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 1);
            yield return new DelayAction(10);
            yield return new ClickMouseAction(viewport);
            yield return new DelayAction(30);

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5), 1f);
            
            // The turn wait comes only after the pointer has moved to (2, 5). A further
            // DelayAction(60) then precedes OBSStopRecording.
            yield return WaitUntilTurnDone(context);


            yield return new DelayAction(60);
            
            yield return new OBSStopRecording();


        }
    }
}
