/*
 * Base behavior shared by potion spell cards: it fixes the card type, the Potion tag, the upgrade
 * cap and the cantrip settings, and turns an interaction into an ordered action sequence.
 * OnInteraction yields these actions in order: move the hero beside the card, send the card to be
 * consumed, play a sound, destroy the card, then the subclass's OnConsume effects. With the
 * cantrip active it then draws into the vacated cell and removes the card's data from the deck.
 * OnAfterFlip reuses OnConsume once per CeridwensEarringBuff present, and most remaining hooks
 * yield nothing or return null.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Service;
using Core.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Card;


namespace CardStuff.Card {

    abstract public class BasicPotionCardBehavior : ICardBehavior, ITaggedCardBehavior, IUpgradeableCardBehavior, ICantrippingCardBehavior {
        
        abstract public string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        /// <summary>
        /// Subclass effect hook. In OnInteraction it runs after the destroy action has been
        /// yielded, so it gets only the card data ID and the hero, not the card entity.
        /// </summary>
        abstract public IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context);
        
        public CardType CardType => CardType.Spell;
        public InteractionType InteractionType => InteractionType.Cast;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;
        
        /// <summary>
        /// Virtual upgrade ceiling of 9, which subclasses may override.
        /// </summary>
        public virtual int MaxUpgrade => 9;

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
            yield break;
        }

        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            // Returns null rather than an empty sequence, as do the turn-end, before-enemy-turn
            // and exit-room hooks below, so callers must handle null here.
            return null;
        }
        
        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<CardTag> ProvidesTags() {
            yield return CardTag.Potion;
        }

        public virtual IEnumerable<CardTag> RequiresTags() {
            yield break;
        }
        
        // ---- Interactions ----
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) {
            return false;
        }
        
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext) {
            
            // A card with no reachableVia component gets null, meaning no interaction path;
            // otherwise the hero interacts along its smoothed four-neighbor path.
            if (!card.hasReachableVia) {
                return null;
            }
            
            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext) {
            return false;
        }

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
            yield return CombatService.MoveHeroNextToActions(hero, card);
            // Captured before the destroy action so the cantrip can later draw into the cell the
            // potion occupied; null when the card is not on the board.
            var oldBoardLocation = card.hasBoardLocation ? (BoardLocation?) card.boardLocation.location : (BoardLocation?) null;
            // The consume movement is only emitted when the hero has a board location to move
            // toward.
            if (hero.hasBoardLocation) {
                yield return new MovePotionToConsumeAction(card.iD.value, hero.boardLocation.location);
            }
            
            // Read before destruction because both OnConsume and the deck removal still need the
            // data ID afterwards.
            CardDataID cardID = card.card.data;
            
            yield return new TriggerSoundAction("usePotion");
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, runDestroyTriggers: true);

            
            foreach (var action in OnConsume(hero, cardID, context)) {
                yield return action;
            }
            
            // Active by default. The draw happens only when an old location was captured, but the
            // deck removal is yielded either way.
            if (IsCantripActive()) {
                if (oldBoardLocation != null) {
                    yield return new DrawCardAction(oldBoardLocation.Value);
                }
                yield return new PermanentlyRemoveCardFromDeckAction(cardID);
            }
            
            // Because this is a lazy iterator, the consumedPotions counter is incremented by one
            // only once the caller enumerates the whole sequence.
            context.UpdateDungeonRunStats(old => old.Update("consumedPotions", +1));
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context) {
            yield break;
        }
        
        // ---- Time triggers ----
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            return null;
        }
        
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card,
            GameContext context) {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext, bool onMezzanine) {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
            return null;
        }
        
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason) {
            // Instead of leaving play, a potion pushed off the board is sent back to the draw
            // pile.
            yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
            // Runs the consume effects once per matching buff: with two earring buffs OnConsume
            // runs twice, each run wrapped in an activate/deactivate pair; with none, nothing is
            // yielded.
            foreach (var _ in context.FilterBuffs<CeridwensEarringBuff>()) {
                yield return new ActivateCardAction(card.iD.value, includingWiggle: true);
                foreach (var action in OnConsume(hero, card.card.data, context)) {
                    yield return action;
                }
                yield return new DeactivateCardAction(card.iD.value);
            }
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) {
            
        }

        public bool RequiresAttention(IGameOrSimEntity card) {
            return false;
        }
        
        public ICantrippingCardBehavior.CantripTarget GetCantripType() {
            return ICantrippingCardBehavior.CantripTarget.DrawOntoBoard;
        }

        /// <summary>
        /// Subclasses can return false to skip both the replacement draw and the permanent deck
        /// removal in OnInteraction.
        /// </summary>
        public virtual bool IsCantripActive() {
            return true;
        }
        
        public bool ApplyDrawFilter(IGameOrSimEntity candidate) {
            return true;
        }
        
        /// <summary>
        /// Interact matches the cantrip handling in OnInteraction, the only place these cantrip
        /// actions are emitted here.
        /// </summary>
        public ICantrippingCardBehavior.CantripTrigger GetCantripTrigger() {
            return ICantrippingCardBehavior.CantripTrigger.Interact;
        }
    }

}
