/*
 * Lays out the whole board directly with CreateCardOnBoard, with quality modifiers on vainglory
 * (3), fatigue (2) and majesticArmor (1), and places a knight hero at (4,2). Recording starts in
 * PreRun with no delay. Run sets gold to 46 and keys to 2 and clicks the illusoryWall at (4,1)
 * from a warped cursor. It then waits for the Game queue plus 30 ticks, clicks the lockedWingDoor
 * at (2,2), and records 120 more ticks.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;
using CardStuff.Action;
using Godot;
using CardStuff.Nodes;

namespace CardStuff.Utils;

public class VOutro : VideoInstanceBuilder
{
    public override void Build(VideoGameState vgs, GameContext context)
    {
        CardUtils.CreateCardOnBoard(context, new CardDataID("hammerAndAnvil"), BoardLocation.Create(0, 0));
        CardUtils.CreateCardOnBoard(context, new CardDataID("cellKey"), BoardLocation.Create(0, 4));
        CardUtils.CreateCardOnBoard(context, new CardDataID("vainglory", qualityModifier: 3), BoardLocation.Create(1, 2));
        CardUtils.CreateCardOnBoard(context, new CardDataID("illusoryWall"), BoardLocation.Create(1, 4));
        CardUtils.CreateCardOnBoard(context, new CardDataID("illusoryWall"), BoardLocation.Create(4, 1));
        CardUtils.CreateCardOnBoard(context, new CardDataID("fatigue", qualityModifier: 2), BoardLocation.Create(2, 0));
        CardUtils.CreateCardOnBoard(context, new CardDataID("wall"), BoardLocation.Create(2, 1));
        CardUtils.CreateCardOnBoard(context, new CardDataID("lockedWingDoor"), BoardLocation.Create(2, 2));
        CardUtils.CreateCardOnBoard(context, new CardDataID("bloodyChest"), BoardLocation.Create(3, 0));
        CardUtils.CreateCardOnBoard(context, new CardDataID("majesticArmor", qualityModifier: 1), BoardLocation.Create(3, 4));
        CardUtils.CreateCardOnBoard(context, new CardDataID("stronghold"), BoardLocation.Create(4, 0));
        CardUtils.CreateCardOnBoard(context, new CardDataID("barrel"), BoardLocation.Create(4, 3));
        CardUtils.CreateHero(context, 12, 12, "knight", BoardLocation.Create(4, 2));
    }

    /// <summary>
    /// Overrides the base default of 12 with 7.
    /// </summary>
    public override int NumMonstersToDefeatAtStart()
    {
        return 7;
    }

    internal override BoardLocationEntityComponent.Type BoardLocationType()
    {
        return BoardLocationEntityComponent.Type.Stone;
    }

    public override IEnumerable<IActionData> PreRun(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        yield return new OBSStartRecording();
    }

    public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;

        context.ReplaceCollectedGold(46);
        context.ReplaceCollectedKeys(2);

        // The cursor is warped straight onto (4,1) rather than moved, because the first click
        // happens there.
        yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 1));
        yield return WaitUntilTurnDone(context);
        // ClickMouseAction takes no position, so this click relies on the cursor being where the
        // warp above left it.
        yield return new ClickMouseAction(viewport);
        // The wait adds 30 extra ticks after the queue goes idle, longer than the 5 used after the
        // second click.
        yield return WaitUntilTurnDone(context, ticks: 30);

        // The ttl of 0.5 is the largest passed to MoveMouseAction in these scripts.
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), ttl: 0.5f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context, ticks: 5);

        yield return new DelayAction(120);
        yield return new OBSStopRecording();
    }
}
