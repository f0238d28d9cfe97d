/*
 * Entitas systems that keep card entities' screen state in step with game state. Entities with a
 * board location get a screen position from it on each execute. Moving cards are interpolated from
 * the move's start to its end by the current ingame tick, and their move components are dropped
 * once the stored fraction reaches 1. Piles rebuild their ordered card id list whenever any card's
 * area, move or pile index changes, and animation triggers are removed in the reactive pass that
 * collects them.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using Core.Card;
using Entitas;
using Godot;

/// <summary>
/// Move position based on board location.
/// </summary>
public class CardLocationPositionSystem : IExecuteSystem
{
    readonly Contexts contexts;
    readonly IGroup<GameEntity> group;

    public CardLocationPositionSystem(Contexts contexts)
    {
        this.contexts = contexts;
        // Only entities with both components are placed, and their position is overwritten on
        // every execute.
        group = contexts.game.GetGroup(GameMatcher.AllOf(GameMatcher.BoardLocation, GameMatcher.BoardLocationEntity));
    }

    public void Execute()
    {
        foreach (GameEntity e in group.AsEnumerable())
        {
            Vector2 positionScreen = ScreenPositionUtils.CalculateBoardPositionScreen(e.boardLocation.location);
            e.ReplacePosition(positionScreen);
        }
    }
}

/// <summary>
/// Reacts to cards moving location area and organize all cards.
/// </summary>
public class CardPileSystem : ReactiveSystem<GameEntity>
{
    readonly Contexts contexts;
    readonly bool relyOnCardInPileOrdering;
    readonly IGroup<GameEntity> cardPileGroup;

    public CardPileSystem(Contexts contexts, bool relyOnCardInPileOrdering = false) : base(contexts.game)
    {
        this.contexts = contexts;
        this.relyOnCardInPileOrdering = relyOnCardInPileOrdering;
        cardPileGroup = contexts.game.GetGroup(GameMatcher.CardPile);
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(
            GameMatcher.CardArea.AddedOrRemoved(), GameMatcher.CardMove.AddedOrRemoved(),
            GameMatcher.CardInPileIndex.AddedOrRemoved()
        );
    }

    protected override bool Filter(GameEntity entity)
    {
        return true;
    }

    /// <summary>
    /// Every pile is rebuilt on any trigger, not only piles holding the collected entities; cards
    /// still moving are left out and join a pile once CardMove is removed.
    /// </summary>
    protected override void Execute(List<GameEntity> entities)
    {
        foreach (GameEntity pile in cardPileGroup.AsEnumerable())
        {
            CardArea area = pile.cardArea.Area;
            // With the flag set, only cards that have a pile index are kept, sorted ascending, so
            // indices 2, 0, 1 yield the order 0, 1, 2.
            EntityID[] cards = (relyOnCardInPileOrdering
                ? contexts.game.GetEntitiesWithCardArea(area)
                    .Where(e => e.hasCard && e.hasCardInPileIndex && !e.hasCardMove)
                    .OrderBy(e => e.cardInPileIndex.index).ToList()
                : contexts.game.GetEntitiesWithCardArea(area)
                    .Where(e => e.hasCard && !e.hasCardMove)
                    .CardEntitiesInNaturalOrder()
                    .ToList()).Select(c => c.iD.value).ToArray();
            pile.ReplaceCardsInPile(cards);
        }
    }
}

/// <summary>
/// Moving card position.
/// </summary>
public class MovingCardPositionSystem : IExecuteSystem
{
    readonly Contexts contexts;
    readonly IGroup<GameEntity> group;

    public MovingCardPositionSystem(Contexts contexts)
    {
        this.contexts = contexts;
        group = contexts.game.GetGroup(
            GameMatcher.AllOf(GameMatcher.Card)
                .AnyOf(GameMatcher.BoardLocation, GameMatcher.CardMove, GameMatcher.CardArea, GameMatcher.CardInPileIndex)
        );
    }

    public void Execute()
    {
        // Iterates the group's entity array because components are replaced and removed inside the
        // loop.
        foreach (GameEntity c in group.GetEntities())
        {
            if (c.hasCardMove)
            {
                // A move with no stored fraction yet starts at 0, so its first tick always
                // interpolates.
                var fraction = c.hasCardMoveFraction ? c.cardMoveFraction.fraction : 0f;
                // Completion is seen on the execute after the fraction reached 1, so the last
                // interpolated state stays applied; removing CardMove also triggers
                // CardPileSystem.
                if (fraction >= 1f)
                {
                    c.RemoveCardMove();
                    c.RemoveCardMoveFraction();
                }
                else
                {
                    // The fraction is stored below so the next execute can test it against 1.
                    float requestedFraction = c.cardMove.Inter.CalculateFraction((int)contexts.game.ingameTick.tick, c.cardMove.StartTick,
                        c.cardMove.Start, c.cardMove.End);
                    MoveState newState = c.cardMove.Start.Interpolate(c.cardMove.End, requestedFraction);
                    c.ReplacePosition(newState.Position);
                    // Rotation is built from Y and Z only, with X fixed at 0.
                    c.ReplaceRotation(QuaternionExtensions.NewQuaternionFromEuler(new Vector3(0, newState.RotationY, newState.RotationZ)));
                    c.ReplaceScale(newState.Scale);
                    c.ReplaceCardMoveFraction(requestedFraction);
                }
            }
        }
    }
}

public class AnimationTriggerSystem : ReactiveSystem<GameEntity>
{
    private readonly Contexts contexts;

    public AnimationTriggerSystem(Contexts contexts) : base(contexts.game)
    {
        this.contexts = contexts;
    }

    override
    protected ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(GameMatcher.AllOf(GameMatcher.AnimationTrigger));
    }
    override
    protected bool Filter(GameEntity entity)
    {
        // Rechecks the component, since it may have been removed between collection and execution.
        return entity.hasAnimationTrigger;
    }
    override
    protected void Execute(List<GameEntity> entities)
    {
        foreach (var e in entities)
        {
            // Removing the trigger makes it one-shot; adding it again gets the entity collected
            // anew.
            e.RemoveAnimationTrigger();
        }
    }
}
