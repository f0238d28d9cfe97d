/*
 * Sets up a knight among skeletons, a mercenary, barrels, stairs and gear, with three cards in the
 * draw pile and a flipped highlander card in the hero's gear. It then records a single click on
 * the mercenary's location as a GIF. Run sets gold and keys, warps the mouse, yields
 * WaitUntilTurnDone, moves to (3, 2) and brackets that one click with GifUtils.Start and End.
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
    public class RegularGif02 : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context, 15, 18, "knight", BoardLocation.Create( 0, 2));

            CardUtils.CreateCardInDrawPile(context, new CardDataID("arthursPendant"));
            CardUtils.CreateCardInDrawPile(context, new CardDataID("bhimasRing"));
            CardUtils.CreateCardInDrawPile(context, new CardDataID("frenzy"));

            // The card is created off the board and moved into the hero's gear. isCardFlipped is
            // then set on the same object after the move.
            var heavenlyRobes = CardUtils.CreateCard(context, new CardDataID("highlander"));
            CardUtils.MoveCardToHeroGear(heavenlyRobes, context);
            heavenlyRobes.isCardFlipped = true;
            
            // The mercenary placed at (3, 2) is the card Run moves to and clicks.
            AddCardFromDungeonDeck(context, new CardDataID("mercenary"), BoardLocation.Create(3, 2));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(1, 3));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(3, 1));

            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(3, 0));
            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(0, 1));
            AddCardFromOutside(context, new CardDataID("stairs"), BoardLocation.Create(4, 4));

            AddCardFromHeroDeck(context, new CardDataID("stronghold"), BoardLocation.Create(3, 3));
            AddCardFromHeroDeck(context, new CardDataID("helmet"), BoardLocation.Create(4, 2));

            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(4, 1));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(4, 0));
            
            AddCardFromOutside(context, new CardDataID("majesticArmor"), BoardLocation.Create(1, 0));
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(4, 3));
            
            AddCardFromHeroDeck(context, new CardDataID("fireColumn"), BoardLocation.Create(2, 0));
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            OS.WindowSize = new Vector2(1300, 900);
            
            viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;
            
            // Gold and keys are set before the first yield, so they are already in place when the
            // consumer pulls the first action.
            context.ReplaceCollectedGold(17);
            context.ReplaceCollectedKeys(1);
            
            // (2, 5) lies outside the 0 to 4 range used by every card location in Build.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5));
            yield return WaitUntilTurnDone(context); 

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 2), 0.5f);
            
            // The start call sits after the move's yield and before the click's, so it runs
            // between those two actions. No Rect2 is given here, unlike the other GIF scripts in
            // this folder.
            GifUtils.Start(2);
            yield return new ClickMouseAction(viewport);

            yield return WaitUntilTurnDone(context); 
            
            GifUtils.End();
        }
    }
}
