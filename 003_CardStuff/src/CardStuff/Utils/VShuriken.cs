/*
 * Stages a rogue hero at (1,3) with a shuriken, a nightmare, a skeleton and other cards around it,
 * then records three clicks. Each click starts only once the Game action queue is idle. Gold and
 * keys are fixed at 197 and 2 before recording starts. The clicks go to (2,2), where Build puts
 * the shuriken, then to (1,4), where Build places nothing, then to (1,1), the poorJestersTop.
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

public class VShuriken : VideoInstanceBuilder
{
    public override void Build(VideoGameState vgs, GameContext context)
    {
        CardUtils.CreateHero(context, 9, 15, "rogue", BoardLocation.Create(1, 3));
        CardUtils.CreateCardOnBoard(context, new CardDataID("poorJestersTop"), BoardLocation.Create(1, 1));
        CardUtils.CreateCardOnBoard(context, new CardDataID("shuriken"), BoardLocation.Create(2, 2));
        CardUtils.CreateCardOnBoard(context, new CardDataID("nightmare"), BoardLocation.Create(2, 3));
        // The skeleton's two health values are set to 6 and 6 on the entity that CreateCardOnBoard
        // returns.
        CardUtils.CreateCardOnBoard(context, new CardDataID("skeleton"), BoardLocation.Create(2, 4)).ReplaceHealth(6, 6);
        CardUtils.CreateCardOnBoard(context, new CardDataID("pillar"), BoardLocation.Create(0, 3));
    }

    internal override BoardLocationEntityComponent.Type BoardLocationType() => BoardLocationEntityComponent.Type.Stone;

    public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;

        context.ReplaceCollectedGold(197);
        context.ReplaceCollectedKeys(2);

        yield return new OBSStartRecording();

        // This wait keeps the first move from starting while the Game queue is still busy.
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), ttl: 0.1f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 4), ttl: 0.1f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(1, 1), ttl: 0.1f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context);

        // 60 ticks of the end state are kept before the recording stops.
        yield return new DelayAction(60);
        yield return new OBSStopRecording();
    }
}
