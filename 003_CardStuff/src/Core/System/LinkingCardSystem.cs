/*
 * Links card entities in one card area to Control nodes, using the generic LinkingSystem with its
 * default destroy. Filter decides which entities belong to this area. GetTrigger reacts when the
 * card, card-area or destroyed component is added, so a card that changes area is checked again.
 * InnerFilter returns false while an entity has a CardMove component.
 */
using Base.Card;
using CardStuff.System;
using Godot;
using System;
using Entitas;

namespace Core.System
{
    public class LinkingCardSystem : LinkingSystem<Control>
    {
        private readonly CardArea cardArea;

        public LinkingCardSystem(CardArea cardArea, Contexts contexts, Func<GameEntity, Control> createNodeF) :
            base(contexts, createNodeF, LinkingSystem<Control>.DefaultDestroy, false, false)
        {
            this.cardArea = cardArea;
        }

        protected override bool Filter(GameEntity entity)
        {
            // Cards in other areas fail this test, so each area's system only handles its own
            // cards.
            return entity.hasCard && entity.hasCardArea && entity.cardArea.Area == cardArea;
        }

        // Card Area can change
        // Destroyed is also triggered on card creation
        // Card and Destroyed on GameObject creation
        // Added on component addition
        protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.Card.Added(),
                GameMatcher.CardArea.Added(),
                GameMatcher.Destroyed.Added()
            );
        }

        protected override bool InnerFilter(GameEntity e)
        {
            // A card whose CardMove component is present fails this check until the component is
            // removed.
            return !e.hasCardMove;
        }
    }
}
