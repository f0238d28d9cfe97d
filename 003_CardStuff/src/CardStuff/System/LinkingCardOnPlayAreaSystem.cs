/*
 * Selects card entities that are on the board or have a move in progress and hands them to the
 * shared LinkingSystem base.
 */
using System;
using Base.Card;
using Entitas;
using Godot.Collections;

namespace CardStuff.System
{
    /// <summary>
    /// Links card nodes for cards on the play area: cards on the board, and any card that is moving.
    /// </summary>
    public class LinkingCardOnPlayAreaSystem : LinkingSystem<CardNode>
    {
        public LinkingCardOnPlayAreaSystem(Contexts contexts,
            Func<GameEntity, CardNode> createNodeF) : base(contexts, createNodeF,
            DefaultDestroy, false, false)
        {
        }

        protected override bool Filter(GameEntity entity)
        {
            return entity.hasCard && entity.hasCardArea;
        }

        protected override ICollector<GameEntity> GetTrigger(
            IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.CardMove.AddedOrRemoved(),
                GameMatcher.Destroyed.Added());
        }

        protected override bool InnerFilter(GameEntity e)
        {
            // Any moving card matches, whatever its area. A card moving into a draw or gear pile
            // is held here until its CardMove is removed, which is when the pile systems' filters
            // accept it.
            return e.cardArea.Area == CardArea.Board || e.hasCardMove;
        }
    }
}
