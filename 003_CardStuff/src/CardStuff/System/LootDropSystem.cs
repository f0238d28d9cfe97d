/*
 * Handles the first entity carrying a loot drop. A non-trinket drop is removed at once. A trinket
 * drop opens a popup with three trinkets drawn from a seed built from the floor seed, the room and
 * the drop's offset, and the pick, if any, is appended to the run's deck before the drop is
 * removed.
 */
using System.Linq;
using Base.Card;
using CardStuff.Analytics;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.Utils;
using Core.System;
using Godot;

namespace CardStuff.System
{
    /// <summary>
    /// Answers a loot drop: a trinket drop offers three trinkets in ingame_add_cards_popup and the
    /// pick joins the run's deck; any other drop gives nothing. The drop is cleared either way, which
    /// lets the waiting FindLootAction go on.
    /// </summary>
    public class LootDropSystem : BaseEntityEventTriggerSystem
    {
        private readonly PackedScene scene;
        private readonly Control parent;
        private readonly GameContext context;

        public LootDropSystem(PackedScene scene, Control parent, Contexts contexts)
        {
            this.scene = scene;
            this.parent = parent;
            context = contexts.game;
        }

        protected override IGameOrSimEntity EventEntityFilter() =>
            context.GetGroup(GameMatcher.LootDrop).GetEntities().FirstOrDefault();

        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            var drop = eventEntity.lootDrop;
            if (!drop.isTrinket)
            {
                eventEntity.RemoveLootDrop();
                return;
            }
            var drs = GameStateService._GetDungeonRunOrDefault();
            var deck = context.dungeonRunDeck.cards;
            var seed = MyRandom.DeriveSeed(drs.FloorSeed, context.room.room, drop.seedOffset);
            // The current deck, an empty exclusion list and the banished cards go to the trinket
            // draw; ToArray fixes the three offers before the popup sees them.
            var cards = LootDropUtils.GetRandomTrinketCards(3, drs.HeroClass, deck, seed, new CardDataID[0], drs.BanishedCards).ToArray();
            var popup = scene.Instance<IngameAddCardsPopupNode>();
            popup.Init(eventEntity, (Control)parent.GetTree().CurrentScene);
            // Every offer is selectable here, as the predicate returns true for each card.
            popup.Setup(cards, false, _ => true, chosen =>
            {
                if (chosen is CardDataID id)
                {
                    // The deck is reread from the context at pick time, not taken from the deck
                    // variable read before the popup opened, so changes made meanwhile are kept.
                    context.ReplaceDungeonRunDeck(context.dungeonRunDeck.cards.Append(id).ToArray());
                    GodotAnalyticsHelper.CardAdd(parent, id);
                }
                eventEntity.RemoveLootDrop();
            });
            parent.AddChild(popup);
            popup.BeforeOpen();
            popup.Show();
        }
    }
}
