/*
 * Builds an opening scene whose cards are dealt in rather than placed directly. Walls, a door, a
 * barrel and emerald20 are registered as props, sword and hammer as hero-deck draws, and archer
 * and orc as dungeon-deck draws, and FillDeck later turns all of these into staggered deal
 * actions. The knight hero is created directly at (3,2). theRope goes into the draw pile with no
 * target, so it is not dealt. Recording starts in PreRun, and Run makes three clicks along row 2,
 * with five extra ticks after each turn.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Nodes;
using Godot;

namespace CardStuff.Utils;

public class VIntro : VideoInstanceBuilder
{
    public override void Build(VideoGameState vgs, GameContext context)
    {
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 1));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 2));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 3));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 4));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 3));
        AddCardFromOutside(context, new CardDataID("lockedWingDoor"), BoardLocation.Create(1, 4));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(1, 2));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 1));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 2));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 4));
        AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(3, 1));
        AddCardFromOutside(context, new CardDataID("barrel"), BoardLocation.Create(3, 3));
        // AddCardFromHeroDeck creates the sword entity now and records its ID together with (2,2).
        // The card reaches the board only when FillDeck's DrawCardAction runs.
        AddCardFromHeroDeck(context, new CardDataID("sword"), BoardLocation.Create(2, 2));
        AddCardFromOutside(context, new CardDataID("emerald20"), BoardLocation.Create(2, 4));
        AddCardFromHeroDeck(context, new CardDataID("hammer"), BoardLocation.Create(4, 0));
        AddCardFromDungeonDeck(context, new CardDataID("archer"), BoardLocation.Create(2, 3));
        AddCardFromDungeonDeck(context, new CardDataID("orc"), BoardLocation.Create(3, 4));
        CardUtils.CreateHero(context, 12, 12, "knight", BoardLocation.Create(3, 2));
        // Unlike the Add* helpers, this creates theRope in a draw pile without recording a board
        // target, so FillDeck never deals it.
        CardUtils.CreateCardInDrawPile(context, new CardDataID("theRope"));
    }

    /// <summary>
    /// Overrides the base default of 12 with 2.
    /// </summary>
    public override int NumMonstersToDefeatAtStart()
    {
        return 2;
    }

    /// <summary>
    /// Reports theRope as completed. FailedQuests below returns the same empty array as the base
    /// class.
    /// </summary>
    internal override string[] CompletedQuests()
    {
        return new[] { "theRope" };
    }

    internal override string[] FailedQuests()
    {
        return new string[] { };
    }

    internal override BoardLocationEntityComponent.Type BoardLocationType()
    {
        return BoardLocationEntityComponent.Type.Stone;
    }

    public override IEnumerable<IActionData> PreRun(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        // Recording starts here, followed by a 30-tick delay, rather than inside Run as in
        // VFlameDance and VShuriken.
        yield return new OBSStartRecording();
        yield return new DelayAction(30);
    }

    public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;

        context.ReplaceCollectedGold(0);
        context.ReplaceCollectedKeys(2);

        // The cursor is warped, not moved, to (3,5). That is a column past the 0–4 range Build
        // uses, so the cursor starts off every cell that gets a card.
        yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(3, 5));
        yield return WaitUntilTurnDone(context);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 2), ttl: 0.3f);
        yield return new ClickMouseAction(viewport);
        // The ticks overload waits for the Game queue to go idle and then 5 more ticks, which
        // spaces out consecutive clicks.
        yield return WaitUntilTurnDone(context, ticks: 5);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3), ttl: 0.2f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context, ticks: 5);
        yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(2, 4), ttl: 0.3f);
        yield return new ClickMouseAction(viewport);
        yield return WaitUntilTurnDone(context, ticks: 5);

        yield return new DelayAction(120);
        yield return new OBSStopRecording();
    }
}
