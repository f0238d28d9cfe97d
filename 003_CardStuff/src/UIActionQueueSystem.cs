/*
 * Whenever queued actions change, or the board locations of cards or of the current action change,
 * publishes the board locations targeted by queued UI actions, in tick order, as the game
 * context's UIActionQueue.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Entitas;

public class UIActionQueueSystem : ReactiveSystem<GameEntity>
{
    private readonly Contexts contexts;
    private readonly IGroup<GameEntity> queuedItems;
    
    public UIActionQueueSystem(Contexts contexts) : base(contexts.game)
    {
        this.contexts = contexts;
        this.queuedItems = contexts.game.GetGroup(GameMatcher.QueuedUIAction);
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(
            GameMatcher.AllOf(GameMatcher.Card, GameMatcher.BoardLocation).AddedOrRemoved(),
            GameMatcher.AllOf(GameMatcher.QueuedUIAction).AddedOrRemoved(),
            GameMatcher.AllOf(GameMatcher.CurrentUIAction, GameMatcher.BoardLocation).AddedOrRemoved()
        );
    }

    protected override bool Filter(GameEntity entity)
    {
        return true;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        // Queued actions are sorted by atTick, then mapped to the location of their target entity.
        // Targets that no longer exist or are off the board are dropped: actions at ticks 3, 1 and
        // 2, where tick 2's target is gone, yield the locations for ticks 1 and 3.
        BoardLocation[] uiActionQueue = queuedItems.AsEnumerable()
            .OrderBy(e => e.queuedUIAction.atTick)
            .Select(e => (e, ContextsExtensions.GetEntityWithID(contexts.game, e.queuedUIAction.target)))
            .Where(t => t.Item2 != null && t.Item2.hasBoardLocation).Select(t => t.Item2.boardLocation.location)
            .ToArray();

        contexts.game.ReplaceUIActionQueue(uiActionQueue);
    }
}
