/*
 * Turns the first entity flagged for a backtrack punishment into a popup offering five fixed
 * punishment cards, passing a predicate that asks each card's behavior CanBePickedUp with that
 * card's quality and the game context. The pick is logged, its OnPickup actions are queued as one
 * parallel sequence at the hero's position, and only then is the flag cleared. Behaviors are
 * rebuilt from card data each time they are needed rather than kept.
 */
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Analytics;
using CardStuff.Card;
using CardStuff.Nodes;
using Core.System;
using Godot;

namespace CardStuff.System
{
    /// <summary>
    /// Answers a backtrack: the player must pick one of the punishments the hero can pay for in
    /// ingame_add_cards_popup, its price is charged, and the punishment flag is cleared so the
    /// waiting FindPunishmentAction goes on.
    /// </summary>
    public class BacktrackPunishmentSystem : BaseEntityEventTriggerSystem
    {
        /// <summary>
        /// Every ID here is cast to BasicBacktrackPunishmentCardBehavior by Behavior, so an ID
        /// whose behavior is another type makes the cast throw.
        /// </summary>
        private static readonly string[] punishments = { "careless", "fragile", "myopic", "reckless", "tired" };
        private readonly PackedScene scene;
        private readonly Control parent;
        private readonly GameContext context;

        public BacktrackPunishmentSystem(PackedScene scene, Control parent, Contexts contexts)
        {
            this.scene = scene;
            this.parent = parent;
            context = contexts.game;
        }

        protected override IGameOrSimEntity EventEntityFilter() =>
            context.GetGroup(GameMatcher.BacktrackPunishment).GetEntities().FirstOrDefault();

        private BasicBacktrackPunishmentCardBehavior Behavior(CardDataID id) =>
            (BasicBacktrackPunishmentCardBehavior)CardRepository.GenerateCardBehaviorFromData(id);

        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            var cards = punishments.Select(p => new CardDataID(p)).ToArray();
            var popup = scene.Instance<IngameAddCardsPopupNode>();
            popup.Init(eventEntity, (Control)parent.GetTree().CurrentScene);
            popup.Setup(cards, true, id => Behavior(id).CanBePickedUp(id.QualityModifier, context), chosen =>
            {
                // The choice is read with Value, which throws when the popup hands back no card.
                var id = chosen.Value;
                GodotAnalyticsHelper.PickBacktrackPunishment(parent, id);
                // Falls back to the origin when the hero has no position.
                var position = context.heroEntity.hasPosition ? context.heroEntity.position.value : Vector2.Zero;
                ActionService.AddAction(context, context, new SequenceAction(Behavior(id).OnPickup(id, context, position)), addAsParallel: true);
                eventEntity.isBacktrackPunishment = false;
            });
            parent.AddChild(popup);
            popup.BeforeOpen();
            popup.Show();
        }
    }
}
