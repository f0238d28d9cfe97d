/*
 * Stages a stone board with seven walls, a knight at (4, 4), armour and a sword beside it, two
 * flipped archers and stairs. It then performs two clicks between OBSStartRecording and
 * OBSStopRecording. Run sets gold to 18 and keys to 0, warps the mouse to (3, 5), and times its
 * later steps with DelayUntilTime at 5f and 6f.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using Godot;
using Godot.Collections;
using Array = Godot.Collections.Array;
using Object = Godot.Object;

namespace CardStuff.Utils
{
    public class V2New : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            // The walls at (2, 0), (2, 1), (2, 2), (1, 2), (4, 0), (4, 1) and (4, 2) are all
            // placed before the hero is created.
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(2, 0));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(2, 1));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(2, 2));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 2));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 0));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 1));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 2));

            CardUtils.CreateHero(context, 3, 18, "knight", BoardLocation.Create(4, 4));

            AddCardFromHeroDeck(context, new CardDataID("bodyArmor", 1), BoardLocation.Create(3, 3));
            AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(4, 3));

            // These archers are created directly on the board through CardUtils rather than
            // through a deck helper. The returned card is flipped in the same statement.
            CardUtils.CreateCardOnBoard(context, new CardDataID("archer"), BoardLocation.Create(1, 3)).isCardFlipped = true;
            CardUtils.CreateCardOnBoard(context, new CardDataID("archer"), BoardLocation.Create(3, 1)).isCardFlipped = true;

            AddCardFromOutside(context, new CardDataID("stairs"), BoardLocation.Create(3, 0));

        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            context.ReplaceCollectedGold(18);
            context.ReplaceCollectedKeys(0);
            
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(3, 5));
            yield return WaitUntilTurnDone(context);
            
            // Recording starts only after the first WaitUntilTurnDone, so nothing before that wait
            // falls inside the start and stop pair.
            yield return new OBSStartRecording();

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(4, 3), 0.1f);

            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);
            // The hover on (3, 3) sits between the 5f and 6f DelayUntilTime points, so the second
            // click waits for the 6f point even if the move finishes earlier.
            yield return DelayUntilTime(context, 5f, minTicks: 0);

            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 3), 0.5f);
            
            
            yield return DelayUntilTime(context, 6f, minTicks: 0);

            yield return new ClickMouseAction(viewport);
            
            yield return WaitUntilTurnDone(context);
            
            yield return new DelayAction(60);
            
            yield return new OBSStopRecording();

        }
    }
}
