/*
 * Selects card entities in the hero's armor or weapon gear pile that are not moving and hands them
 * to the shared LinkingSystem base, with no change callback passed.
 */
using System;
using Base.Card;
using Entitas;
using Godot.Collections;

namespace CardStuff.System
{
    /// <summary>
    /// Links card nodes for cards resting in the hero's weapon or armor gear pile.
    /// </summary>
    public class LinkingCardOnGearPileSystem : LinkingSystem<CardNode>
    {
        public LinkingCardOnGearPileSystem(Contexts contexts,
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
            // Watching CardMove both ways re-checks a gear card when it starts moving, so it drops
            // out here, and again when it stops; pile index changes are not watched.
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.CardMove.AddedOrRemoved(),
                GameMatcher.Destroyed.Added());
        }

        protected override bool InnerFilter(GameEntity e)
        {
            return (e.cardArea.Area == CardArea.HeroGearArmor ||
                    e.cardArea.Area == CardArea.HeroGearWeapon)
                   && !e.hasCardMove;
        }
    }
}
