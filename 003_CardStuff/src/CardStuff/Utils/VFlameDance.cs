/*
 * Stages a mage hero beside a few cards on a stone board, then replays three clicks while
 * recording. Build only creates entities in the GameContext. Run is an iterator whose yielded
 * actions run in order, so each WaitUntilTurnDone holds back the next mouse move until the Game
 * action queue is idle. The clicks go first to (1,2), where Build puts flameDance, and then twice
 * to (2,3), where Build places no card.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;
using CardStuff.Action;
using CardStuff.Nodes;
using Godot;

namespace CardStuff.Utils;

public class VFlameDance : VideoInstanceBuilder
{
    public override void Build(VideoGameState vgs, GameContext context)
    {
        CardUtils.CreateHero(context, 6, 21, "mage", BoardLocation.Create(2, 1));
        CardUtils.CreateCardOnBoard(context, new CardDataID("kindlingFlame"), BoardLocation.Create(1, 1));
        CardUtils.CreateCardOnBoard(context, new CardDataID("flameDance"), BoardLocation.Create(1, 2));
        CardUtils.CreateCardOnBoard(context, new CardDataID("ghoul"), BoardLocation.Create(1, 4));
        CardUtils.CreateCardOnBoard(context, new CardDataID("xBarrel"), BoardLocation.Create(2, 4));
        CardUtils.CreateCardOnBoard(context, new CardDataID("attunedRobe"), BoardLocation.Create(3, 2));
        // ReplaceHealth is applied to the entity that CreateCardOnBoard returns, setting its two
        // health values to 7 and 9.
        CardUtils.CreateCardOnBoard(context, new CardDataID("rustyChest"), BoardLocation.Create(3, 3)).ReplaceHealth(7, 9);
    }

    internal override BoardLocationEntityComponent.Type BoardLocationType() => BoardLocationEntityComponent.Type.Stone;

    public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        // This is set before OBSStartRecording is yielded, so every recorded frame is taken with
        // ForceInvisible already on.
        viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;

        context.ReplaceCollectedGold(197);
        context.ReplaceCollectedKeys(2);

        yield return new OBSStartRecording();

        // The first wait holds the first move until the Game queue is idle, whatever is running
        // when Run starts.
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 2), ttl: 0.2f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), ttl: 0.1f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), ttl: 0.1f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);

        // After the last turn resolves, 60 more ticks are recorded before the recording stops.
        yield return new DelayAction(60);
        yield return new OBSStopRecording();
    }
}
