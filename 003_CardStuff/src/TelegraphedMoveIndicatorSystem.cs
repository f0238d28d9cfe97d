/*
 * Rebuilds the telegraphed move indicators under rootNode whenever any game entity gains or loses
 * TelegraphedMove, RoomPhase, BoardLocation or CardMove. Each run first removes all children. It
 * then adds one indicator for each enemy that is on the board, has a telegraphed move and is not
 * moving, provided the room is in the Main phase and the hero is flipped.
 */
using System.Linq;
using Entitas;
using Godot;
using CardStuff.Nodes;
using Godot.Collections;

public class TelegraphedMoveIndicatorSystem : ReactiveSystem<GameEntity>
{
    private readonly Contexts contexts;
    private readonly Control rootNode;
    private PackedScene scene;
    
    private readonly IGroup<GameEntity> enemies;
    
    public TelegraphedMoveIndicatorSystem(Contexts contexts, Control rootNode) : base(contexts.game)
    {
        this.contexts = contexts;
        this.rootNode = rootNode;
        // The scene is loaded once here and instanced once per indicator in Run.
        this.scene = (PackedScene)ResourceLoader.Load("res://scenes/telegraphed_move_indicator.tscn");
        this.enemies = contexts.game.GetGroup(GameMatcher.AllOf(GameMatcher.Enemy));
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(
            GameMatcher.TelegraphedMove.AddedOrRemoved(),
            GameMatcher.RoomPhase.AddedOrRemoved(),
            GameMatcher.BoardLocation.AddedOrRemoved(),
            GameMatcher.CardMove.AddedOrRemoved()
        );
    }

    /// <summary>
    /// Every batch triggers a full rebuild, so no entity needs to be filtered out.
    /// </summary>
    protected override bool Filter(GameEntity entity)
    {
        return true;
    }

    protected override void Execute(System.Collections.Generic.List<GameEntity> entities)
    {
        Run();
    }

    private void Run()
    {
        // Walks backwards so that removing a child does not shift the indices still to be visited.
        for (int i = rootNode.GetChildCount() - 1; i >= 0; i--)
        {
            var c = rootNode.GetChild(i);
            rootNode.RemoveChild(c);
            c.QueueFree();
        }

        // Old indicators are cleared before these checks, so outside the Main phase or while the
        // hero is unflipped no arrows stay on screen.
        if(contexts.game.roomPhase.phase != RoomPhase.Main) return;
        // A missing hero is treated the same as an unflipped one.
        if(contexts.game.heroEntity == null || !contexts.game.heroEntity.isCardFlipped) return;
      
        foreach (var enemy in enemies.AsEnumerable())
        {
            if (enemy.hasBoardLocation && enemy.hasTelegraphedMove && !enemy.hasCardMove)
            {
                TelegraphedMoveIndicatorNode node = scene.Instance<TelegraphedMoveIndicatorNode>();
                node.Set(enemy.boardLocation.location, enemy.telegraphedMove.direction);
                rootNode.AddChild(node);
            }
        }
    }
}
