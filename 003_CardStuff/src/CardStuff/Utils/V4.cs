/*
 * Sets up a knight at (4, 2) with weapons, armour pieces, three skeletons, barrels, an emerald, a
 * heal and stairs, and fills the column (0, 0) to (0, 4) with walls. It then performs five clicks
 * inside an OBS recording. Run starts with the pointer already on (4, 1), so its first click needs
 * no move. After that it moves to (1, 0), (3, 3), (2, 1) and (2, 0) in turn.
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
    public class V4 : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context, 14, 18, "knight", BoardLocation.Create(4, 2));
            
            AddCardFromHeroDeck(context, new CardDataID("oldKnife"), BoardLocation.Create(4, 1));
            
            AddCardFromHeroDeck(context, new CardDataID("helmet"), BoardLocation.Create(3, 1));
            
            AddCardFromOutside(context, new CardDataID("emerald10"), BoardLocation.Create(2, 1));
            
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(1, 0));
            
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(3, 3));
            
            AddCardFromHeroDeck(context, new CardDataID("bulwarkLance"), BoardLocation.Create(3, 4));
            
            AddCardFromHeroDeck(context, new CardDataID("brokenShield"), BoardLocation.Create(4, 3));
            
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(2, 4));
            
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(1, 3));
            
            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(2, 2));
            
            AddCardFromOutside(context, new CardDataID("stairs"), BoardLocation.Create(1, 2));
            
            AddCardFromOutside(context, new CardDataID("greaterHeal"), BoardLocation.Create(2, 3));
            
            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(4, 4));
            
            // Together these five walls fill every location whose first coordinate is 0.
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 1));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 2));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 3));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 4));

        }
        
        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;
            // Gold 7 and keys 1 are set before any yield, so they hold from the first action
            // onward.
            context.ReplaceCollectedGold(7);
            context.ReplaceCollectedKeys(1);
            
            // Warping straight to (4, 1), where the oldKnife is placed, means the click after the
            // 5f delay lands there without any move.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 1));

            yield return WaitUntilTurnDone(context);

            yield return new OBSStartRecording();
            
            yield return DelayUntilTime(context, 5f, minTicks: 0);
            
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 0), 0.5f);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            // This move and the next take 0.7, against 0.5 and 0.3 elsewhere. The DelayAction(10)
            // adds a pause between the move and the click.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 3), 0.7f);
            yield return new DelayAction(10);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 1), 0.7f);
            // For (2, 1) and (2, 0), the turn wait sits between the move and the click. In the
            // first three clicks it follows the click instead, so these two clicks are held until
            // the turn wait yields.
            yield return WaitUntilTurnDone(context);
            yield return new ClickMouseAction(viewport);
            // A fixed DelayAction(60) follows the (2, 1) click instead of a turn wait. The next
            // move then waits on WaitUntilTurnDone before clicking (2, 0).
            yield return new DelayAction(60);

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 0), 0.3f);
            yield return WaitUntilTurnDone(context);
            yield return new ClickMouseAction(viewport);
            
            yield return WaitUntilTurnDone(context);
            
            // The recording stops only after the WaitUntilTurnDone that follows the last click.
            yield return new OBSStopRecording();


        }
    }
}
