/*
 * Sets up a fixed scene of walls, a barrel, a rogue hero, gear, skeletons and stairs at board
 * coordinates from 0 to 4, then scripts mouse moves and clicks over it. Run is an iterator, so
 * each yield hands one action to whatever enumerates it. Most clicks are paced by DelayUntilTime
 * marks and followed by WaitUntilTurnDone, so the next move starts only after the previous turn
 * resolves. The clicks aim at cells filled by Build, so moving a card in Build means updating the
 * matching coordinate in Run.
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
    public class V0 : VideoInstanceBuilder
    {
        /// <summary>
        /// Cards arrive through three helpers named for where they come from (outside, hero deck,
        /// dungeon deck). The same id is placed several times for walls, skeletons, shurikens and
        /// incinerates.
        /// </summary>
        public override void Build(VideoGameState vgs, GameContext context)
        {
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 1));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(3, 1));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 1));

            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(3, 3));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(2, 3));
            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 3));

            AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 0));
            AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(4, 0));


            // The hero sits at (4, 2), between the walls at (4, 1) and (4, 3).
            CardUtils.CreateHero(context,
                12, 18, "rogue",
                BoardLocation.Create(4, 2)
            );

            // The rusty sword at (2, 2) is the first cell Run clicks.
            AddCardFromHeroDeck(context, new CardDataID("rustySword"), BoardLocation.Create(2, 2));
            AddCardFromHeroDeck(context, new CardDataID("shuriken"), BoardLocation.Create(2, 0));
            AddCardFromHeroDeck(context, new CardDataID("shuriken"), BoardLocation.Create(3, 0));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(1, 2));
            AddCardFromOutside(context, new CardDataID("stairs"), BoardLocation.Create(0, 2));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(0, 1));
            AddCardFromDungeonDeck(context, new CardDataID("vanity"), BoardLocation.Create(0, 3));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(3, 4));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(2, 4));
            AddCardFromHeroDeck(context, new CardDataID("incinerate"), BoardLocation.Create(0, 0));
            AddCardFromHeroDeck(context, new CardDataID("toArms"), BoardLocation.Create(1, 4));
            AddCardFromHeroDeck(context, new CardDataID("bodyArmor"), BoardLocation.Create(0, 4));
            AddCardFromHeroDeck(context, new CardDataID("incinerate"), BoardLocation.Create(4, 4));
        }

        /// <summary>
        /// The gold and key totals are set before the first yield, so they take effect when
        /// enumeration begins, not when Run is called.
        /// </summary>
        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            context.ReplaceCollectedGold(42);
            context.ReplaceCollectedKeys(3);


            // portal in
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(3, 5));
            // The mouse starts at row 5, outside the 0 to 4 range Build uses, and the script waits
            // for the opening turn to finish before any timed step.
            yield return WaitUntilTurnDone(context);

            // wait a bit to see the mobs
            yield return DelayUntilTime(context, 5);

            // The DelayUntilTime marks rise through 5, 8, 13, 14, 22, 23, 26, 27, 32 and 33, so
            // each pause follows the one before; reordering steps means reordering these marks
            // too.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 1);
            yield return DelayUntilTime(context, 8);
            // The click lands wherever the previous move left the cursor.
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            yield return DelayUntilTime(context, 13);
            // (1, 2) holds the first dungeon skeleton.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 2), 0.7f);
            yield return DelayUntilTime(context, 14);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            yield return DelayUntilTime(context, 22);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 0), 1);
            yield return DelayUntilTime(context, 23);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);
            // The second shuriken at (3, 0) is clicked right after the first, with only a turn
            // wait and no time mark in between.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(3, 0), 0.3f);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            yield return DelayUntilTime(context, 26);
            // The cursor goes back to (2, 2), the cell clicked at mark 8.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), 1);
            yield return DelayUntilTime(context, 27);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);
            // Build leaves (2, 1) empty.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 1), 0.5f);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            yield return DelayUntilTime(context, 32);
            // (0, 2) holds the stairs, the last cell clicked.
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(0, 2), 0.7f);
            yield return DelayUntilTime(context, 33);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);

            // A trailing delay keeps the final state on screen before the sequence ends.
            yield return new DelayAction(30);
        }
    }
}
