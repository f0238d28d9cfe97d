/*
 * Records a rogue holding seven equipped items, six shuriken and a powderKegBow, on a board with
 * skeletons, an orc, a wizard, walls and an emerald. It then writes the capture to a GIF and
 * quits. Build fixes every location Run later targets: (2, 2), (1, 1) and (1, 2). Run hides the
 * post-process node and clears the interactible glow on card nodes before capture starts. It then
 * alternates mouse moves, fixed-tick waits and WaitUntilTurnDone steps.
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
    public class SteamGif02 : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            
            CardUtils.CreateHero(context, 14, 18, "rogue", BoardLocation.Create(2, 0));
            
            // Equip order follows the call order, so the powderKegBow is the sixth of the seven
            // equip calls, between shuriken.
            AddCardEquipped(context, new CardDataID("shuriken"));
            AddCardEquipped(context, new CardDataID("shuriken"));
            AddCardEquipped(context, new CardDataID("shuriken"));
            AddCardEquipped(context, new CardDataID("shuriken"));
            AddCardEquipped(context, new CardDataID("shuriken"));
            AddCardEquipped(context, new CardDataID("powderKegBow"));
            AddCardEquipped(context, new CardDataID("shuriken"));
            
            AddCardFromHeroDeck(context, new CardDataID("bladeFlurry"), BoardLocation.Create(1, 2));
            AddCardFromHeroDeck(context, new CardDataID("helmet"), BoardLocation.Create(1, 1));
            
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(2, 2));
            AddCardFromDungeonDeck(context, new CardDataID("orc"), BoardLocation.Create(2, 4));
            AddCardFromDungeonDeck(context, new CardDataID("wizard"), BoardLocation.Create(1, 3));
            
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(3, 4));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 2));
            
            // ReplaceHealth is called on the value AddCardFromDungeonDeck returns. It therefore
            // touches only this skeleton at (4, 3), not the one at (2, 2).
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(4, 3)).ReplaceHealth(3, 3);

            AddCardFromOutside(context, new CardDataID("emerald20"), BoardLocation.Create(1, 4));
            CardUtils.CreateCardInDrawPile(context, new CardDataID("pierceRing"));

        }
        
        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            // default of an enum is its zero value, so this builder gets whichever member has
            // value 0 rather than Stone, which the other builders here return.
            return default(BoardLocationEntityComponent.Type);
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;
            
            OS.WindowSize = new Vector2(1020, 656);
            
            yield return new DelayAction(4);


            yield return WaitUntilTurnDone(context);

            // The extra (0, -20) vector raises the pointer 20 pixels, since y grows downward in
            // Godot screen space, above the hover point for (2, 2).
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2) + new Vector2(0, -20));
            
            // Only children that are CardNode are changed. The loop runs once, so card nodes added
            // under Cards later are not touched by it.
            foreach (var c in viewport.GetNode<Control>("IngameScene/Cards").GetChildren())
            {
                if (c is CardNode cn)
                {
                    cn.ForceInteractibleGlow = false;
                }
            }
            
            GifUtils.Start(2, new Rect2(209, 128, 600, 250));
            
            yield return new DelayAction(4);
            
            yield return new ClickMouseAction(viewport);

            yield return DelayUntilTick(context, 476);
            
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 1), 0.3f);
            
            // The move comes before this turn wait and the click after it, so the click is held
            // back until WaitUntilTurnDone has yielded.
            yield return WaitUntilTurnDone(context);
            
            yield return new ClickMouseAction(viewport);
            
            yield return DelayUntilTick(context, 525);

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 2), 0.3f);

            yield return WaitUntilTurnDone(context);
            
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context);
            
            yield return new DelayAction(20);
            
            GifUtils.End();
            
            GifUtils.RunConversionToGif(600, 250, 3);
            
            viewport.GetTree().Quit();
        }
    }
}
