/*
 * Links CardNodes to card entities that sit in the one CardArea given at construction and are not
 * moving, using the shared LinkingSystem base. The shorter constructor passes DefaultOnChange as
 * the change callback.
 */
using System;
using Base.Card;
using Entitas;
using Array = Godot.Collections.Array;

namespace CardStuff.System
{
    public class LinkingCardOnDrawPileSystem : LinkingSystem<CardNode>
    {
        private readonly CardArea cardArea;

        public LinkingCardOnDrawPileSystem(Contexts contexts, CardArea cardArea,
            bool deferred,
            Func<GameEntity, CardNode> createNodeF) : this(contexts,
            cardArea,
            deferred, createNodeF, DefaultOnChange)
        {
            this.cardArea = cardArea;
        }
        
        public LinkingCardOnDrawPileSystem(Contexts contexts, CardArea cardArea, bool deferred,
            Func<GameEntity, CardNode> createNodeF, global::System.Action onChange) : base(contexts, createNodeF,
            DefaultDestroy, true, deferred, onChange)
        {
            this.cardArea = cardArea;
        }

        protected override bool Filter(GameEntity entity)
        {
            return entity.hasCard && entity.hasCardArea;
        }

        protected override ICollector<GameEntity> GetTrigger(
            IContext<GameEntity> context)
        {
            // CardMove is watched both ways because InnerFilter rejects moving cards. Adding a
            // move drops a card from this pile's set, and removing it lets the card match again;
            // setting a pile index also triggers a re-check.
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.CardMove.AddedOrRemoved(),
                GameMatcher.CardInPileIndex.Added(),
                GameMatcher.Destroyed.Added()
            );
        }

        protected override bool InnerFilter(GameEntity e)
        {
            return cardArea == e.cardArea.Area && !e.hasCardMove;
        }
    }
}
