/*
 * Scripts a short GIF capture. Build lays out a knight hero, body armour, a sword, a zombie, a
 * stronghold and two walls. Run then moves and clicks the mouse over those cards while a window
 * region is recorded. Run is an iterator, so the plain statements between yields run only when the
 * consumer advances past the previous action. Its hover targets, (2, 1) and (2, 3), must match the
 * locations chosen in Build.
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
    public class RegularGif01 : VideoInstanceBuilder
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
            
            // The capture rectangle below is in window pixels, so it depends on this size. Because
            // (1920 - 800) / 2 = 560, the 800-wide region is centred horizontally in the 1920-wide
            // window.
            OS.WindowSize = new Vector2(1920, 1080);
            
            yield return new DelayAction(4);
            
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 0));

            yield return new DelayAction(100);
            
            GifUtils.Start(1, new Rect2(560, 300, 800, 450));

            yield return WaitUntilTurnDone(context);
            
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 1), 0.5f);
            
            yield return new ClickMouseAction(viewport);

            // Unlike the other waits, this one passes a fixed tick value, 287, so the second move
            // is tied to how many ticks the earlier steps take.
            yield return DelayUntilTick(context, 287);
            
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), 0.3f);
            
            yield return new ClickMouseAction(viewport);
            
            yield return WaitUntilTurnDone(context);

            yield return new DelayAction(40);
            
            GifUtils.End();
            
            // The width and height here match the 800 x 450 size of the Rect2 passed to
            // GifUtils.Start.
            GifUtils.RunConversionToGif(800, 450, 2);
            
            viewport.GetTree().Quit();
        }
    }
}
