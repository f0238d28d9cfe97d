using System;
using Entitas;

namespace CardStuff.System
{
    /// <summary>
    /// Links enemy cards in the monster deck or on the board to card nodes. Relinks on every matching
    /// change, so a card that moves within the pile gets a fresh node.
    /// </summary>
    public class LinkingCardInMonsterDeckSystem : LinkingSystem<CardNode>
    {
        public LinkingCardInMonsterDeckSystem(Contexts contexts, Func<GameEntity, CardNode> createNodeF, global::System.Action onChange)
            : base(contexts, createNodeF, DefaultDestroy, alwaysRelink: true, deferred: false, onChange: onChange) { }

        protected override bool Filter(GameEntity entity)
        {
            // Non-enemy cards never get a node from this system, even if they sit in the monster
            // deck.
            return entity.hasCard && entity.hasCardArea && entity.isEnemy; //Must be an enemy!
        }

        protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.CardInPileIndex.Added(),
                GameMatcher.Destroyed.Added());
        }

        protected override bool InnerFilter(GameEntity e)
        {
            // Cards that leave these two areas fail this check and are unlinked by the base
            // system.
            return e.cardArea.Area == global::Base.Card.CardArea.EnemyDrawPile
                || e.cardArea.Area == global::Base.Card.CardArea.Board;
        }
    }
}
