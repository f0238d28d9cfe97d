/*
 * Keeps one BoardLocationNode per entity that has both a board location and a board location
 * entity. The collector fires when that pair is added or when the entity is marked destroyed.
 * Nodes are linked at once, never deferred, and an entity that is already linked is not rebuilt.
 */
using Entitas;
using System;

namespace CardStuff.System
{
    public class LinkingBoardLocationSystem : LinkingSystem<BoardLocationNode>
    {
        public LinkingBoardLocationSystem(Contexts contexts, Func<GameEntity, BoardLocationNode> createNodeF) 
            : base(contexts, createNodeF, DefaultDestroy, false, false) { }

        protected override bool Filter(GameEntity entity)
        {
            return entity.hasBoardLocation && entity.hasBoardLocationEntity;
        }

        protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.AllOf(GameMatcher.BoardLocation, GameMatcher.BoardLocationEntity).Added(),
                GameMatcher.Destroyed.Added());
        }

        protected override bool InnerFilter(GameEntity e)
        {
            return true;
        }
    }
}
