/*
 * Base class for scripted recording scenes. A subclass's Build creates entities in the GameContext
 * and can register cards to be dealt through the Add* helpers, which fill three per-instance
 * lists. FillDeck later turns those lists into deal actions, and PreRun and Run yield the scripted
 * mouse and delay actions. Init clears the lists, so it must be called before Build when an
 * instance is reused, or entries from an earlier build are dealt again. The remaining members
 * supply mouse positions, queue waits, tick delays and scene settings with defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Core.Card;
using CardStuff.Action;
using CardStuff.Nodes;
using Godot;
using MoreLinq;

namespace CardStuff.Utils;

public abstract class VideoInstanceBuilder
{
    public abstract void Build(VideoGameState vgs, GameContext context);
    public abstract IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport);

    /// <summary>
    /// Hero-deck and dungeon-deck targets hold the entity ID of a card already created in a draw
    /// pile. Prop targets hold only a CardDataID, because no entity exists until FillDeck creates
    /// it.
    /// </summary>
    private IList<(EntityID, BoardLocation)> drawTargetsHeroDeck = new List<(EntityID, BoardLocation)>();
    private IList<(EntityID, BoardLocation)> drawTargetsDungeonDeck = new List<(EntityID, BoardLocation)>();
    private IList<(CardDataID, BoardLocation)> drawTargetsProps = new List<(CardDataID, BoardLocation)>();

    public void Init()
    {
        drawTargetsHeroDeck.Clear();
        drawTargetsDungeonDeck.Clear();
        drawTargetsProps.Clear();
    }

    public virtual IEnumerable<IActionData> PreRun(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        // Default to nothing
        yield break;
    }

    public virtual IEnumerable<IActionData> FillDeck(VideoGameState vgs, IGameOrSimContext context)
    {
        // A fixed seed of 0 makes the shuffle, and so the deal order, the same on every run.
        var rand = new Random(0);

        IEnumerable<IActionData> prepareProps = drawTargetsProps.Select(t => new CreateCardAtBoardLocationStartingFromPositionAction(
            t.Item1, ScreenPositionUtils.CalculateOffScreenDealCardPosition(), t.Item2
        ));
        var drawDungeonCards = drawTargetsDungeonDeck.Select(t => new DrawCardAction(t.Item2, CardArea.EnemyDrawPile, t.Item1));
        var drawHeroCards = drawTargetsHeroDeck.Select(t => new DrawCardAction(t.Item2, CardArea.HeroDrawPile, t.Item1));
        // All props, dungeon draws and hero draws are merged into one shuffled sequence and
        // started 5 ticks apart. For VIntro that is 15 props, 2 dungeon draws and 2 hero draws, so
        // 19 actions.
        yield return ActionService.CreateStaggeredParallelAction(prepareProps.Concat(drawDungeonCards).Concat(drawHeroCards).Shuffle(rand), staggerTicks: 5);
    }

    protected void AddCardFromHeroDeck(GameContext context, CardDataID id, BoardLocation t)
    {
        // Both deck helpers create the card the same way. Only the list each one adds to decides
        // whether FillDeck draws the card from HeroDrawPile or EnemyDrawPile.
        var ent = CardUtils.CreateCardInDrawPile(context, id);
        drawTargetsHeroDeck.Add((ent.iD.value, t));
    }
    protected IGameOrSimEntity AddCardFromDungeonDeck(GameContext context, CardDataID id, BoardLocation t)
    {
        var ent = CardUtils.CreateCardInDrawPile(context, id);
        drawTargetsDungeonDeck.Add((ent.iD.value, t));
        // Unlike the hero-deck variant, this returns the entity so callers can adjust it.
        return ent;
    }
    protected void AddCardFromOutside(GameContext context, CardDataID id, BoardLocation t)
    {
        // No entity is created here. FillDeck creates the card starting from an off-screen deal
        // position and sends it to t.
        drawTargetsProps.Add((id, t));
    }
    protected void AddCardEquipped(GameContext context, CardDataID id)
    {
        // Creates the card, puts it in hero gear and sets isCardFlipped. It records no board
        // target and adds nothing to FillDeck's lists.
        var ent = CardUtils.CreateCard(context, id);
        CardUtils.MoveCardToHeroGear(ent, context);
        ent.isCardFlipped = true;
    }

    protected Vector2 GoodMouseHoverPositionForCard(int row, int col)
    {
        // Adds a quarter of the card's screen size to the cell's screen position. For cell (2,2),
        // the point is that cell's position plus CardSizeScreen/4. CreateUnsafe is used here, and
        // VIntro passes column 5.
        return ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.CreateUnsafe(row, col)) + Invariants.CardSizeScreen / 4f;
    }

    protected IActionData WaitUntilTurnDone(GameContext context)
    {
        // Completes once no actions are executing in the Game queue, i.e. the previous click
        // has fully resolved.
        return new DelayUntilAction(() => !ActionService.AreQueueActionsExecuting(context, queue: ActionQueueName.Game));
    }

    protected IActionData WaitUntilTurnDone(GameContext context, int ticks)
    {
        // Waits for the idle queue first and then for the extra ticks, so the delay is counted
        // from when the turn resolves.
        return new SequenceAction(
            WaitUntilTurnDone(context),
            new DelayAction(ticks)
        );
    }

    protected IActionData DelayUntilTime(GameContext context, float timeSeconds, int minTicks = 0)
    {
        // Converts seconds at 60 ticks each and subtracts the current ingame tick. For 2.5 s at
        // tick 100, the delay is 150-100=50 ticks; at tick 200 it would be -50 and is raised to
        // minTicks.
        return new DelayAction(Math.Max(minTicks, Mathf.FloorToInt(timeSeconds * 60) - (int)context.ingameTick.tick));
    }

    protected IActionData DelayUntilTick(GameContext context, int tick)
    {
        // Delays until an absolute tick. At tick 120, a target of 300 waits 180 ticks, and a
        // target that has already passed waits 0.
        return new DelayAction(Math.Max(0, tick - (int)context.ingameTick.tick));
    }

    // 12 by default
    public virtual int NumMonstersToDefeatAtStart()
    {
        return 12;
    }

    // Stone by default
    internal virtual BoardLocationEntityComponent.Type BoardLocationType()
    {
        return BoardLocationEntityComponent.Type.Stone;
    }

    /// <summary>
    /// Returns an empty array by default. VIntro overrides this with theRope.
    /// </summary>
    internal virtual string[] CompletedQuests()
    {
        return new string[] { };
    }

    internal virtual string[] FailedQuests()
    {
        return new string[] { };
    }
}
