/*
 * Builds the same board as RegularGif01: a knight at (2, 2) with armour, a sword, a zombie, a
 * stronghold and two walls. It records the same two clicks into a smaller GIF sized for a 1020 x
 * 656 window. Run warps the mouse and starts capture on a 600 x 250 region. It then clicks (2, 1)
 * and (2, 3) with WaitUntilTurnDone between steps, and finally converts the capture and quits.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using CardStuff.Nodes;
using Godot;
using Object = Godot.Object;

namespace CardStuff.Utils
{
    public class SteamGif01 : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context, 21, 27, "knight", BoardLocation.Create(2, 2));
            
            AddCardFromHeroDeck(context, new CardDataID("bodyArmor"), BoardLocation.Create(1, 2));
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(2, 1));
            
            AddCardFromDungeonDeck(context, new CardDataID("zombie"), BoardLocation.Create(2, 3));
            
            AddCardFromHeroDeck(context, new CardDataID("stronghold"), BoardLocation.Create(3, 2));
            
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 2));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 2));
        }
        
        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;
            
            // The Rect2 at (209, 198) with size 600 x 250 is in pixels of this window. Because
            // (1020 - 600) / 2 = 210, the region sits almost exactly centred horizontally.
            OS.WindowSize = new Vector2(1020, 656);
            
            yield return new DelayAction(4);
            
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 0));

            yield return new DelayAction(100);
            
            GifUtils.Start(2, new Rect2(209, 198, 600, 250));

            yield return WaitUntilTurnDone(context);
            
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 1), 0.5f);
            
            yield return new ClickMouseAction(viewport);

            // Here the second move waits on WaitUntilTurnDone plus a short DelayAction.
            // RegularGif01 uses a fixed tick value instead, so this timing follows the turn rather
            // than a tick count.
            yield return WaitUntilTurnDone(context);
            
            yield return new DelayAction(10);
            
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 0.3f);
            
            yield return new ClickMouseAction(viewport);
            
            yield return WaitUntilTurnDone(context);

            yield return new DelayAction(40);
            
            GifUtils.End();
            
            // 600 x 250 matches the size of the capture region passed to GifUtils.Start.
            GifUtils.RunConversionToGif(600, 250, 3);
            
            viewport.GetTree().Quit();
        }
    }
}
