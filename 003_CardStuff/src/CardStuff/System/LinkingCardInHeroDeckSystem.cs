using System;
using Base.Card;
using Core.Card;
using Entitas;
using Godot.Collections;

namespace CardStuff.System
{
    /// <summary>
    /// Links card nodes for hero gear, whether on the board or in the hero deck.
    /// </summary>
    public class LinkingCardInHeroDeckSystem : LinkingSystem<CardNode>
    {
        public LinkingCardInHeroDeckSystem(Contexts contexts,
            Func<GameEntity, CardNode> createNodeF, global::System.Action onChange) : base(contexts,
            createNodeF, DefaultDestroy, true, false, onChange)
        {
        }

        protected override bool Filter(GameEntity entity)
        {
            return entity.hasCard && entity.hasCardArea && entity.IsHeroGear();
        }

        /// <summary>
        /// CardMove is not a trigger, so starting or ending a move does not recheck a card here.
        /// </summary>
        protected override ICollector<GameEntity> GetTrigger(
            IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.CardInPileIndex.Added(),
                GameMatcher.Destroyed.Added());
        }

        /// <summary>
        /// Movement is not checked, so hero gear on the board can also match the play area system.
        /// </summary>
        protected override bool InnerFilter(GameEntity e)
        {
            return e.cardArea.Area == CardArea.Board ||
                   e.cardArea.Area == CardArea.HeroDrawPile;
        }
    }
}
