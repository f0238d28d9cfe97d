/*
 * Supplies the shared behavior for potion cards, which the hero consumes after walking next to
 * them. OnInteraction builds the full consume sequence and delegates the actual effect to the
 * subclass's OnConsume, while OnAfterFlip reuses OnConsume once per active earring buff. Potions
 * carry the Potion tag, have MaxUpgrade 9 by default, and with the cantrip active yield a draw at
 * the square the potion stood on. When removed from the board without being used they return to
 * the draw pile instead of being destroyed.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicPotionCardBehavior : ICardBehavior, ITaggedCardBehavior, IUpgradeableCardBehavior, ICantrippingCardBehavior
    {
        public CardType CardType => CardType.Potion;
        public InteractionType InteractionType => InteractionType.Cast;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;
        /// <summary>
        /// Defaults to 9; individual potions may override it.
        /// </summary>
        public virtual int MaxUpgrade => 9;
        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang = "en")
        {
            yield break;
        }

        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang = "en")
        {
            return null;
        }

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

        public virtual IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Potion;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext)
        {
            if (!card.hasReachableVia) return null;
            
            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card, 
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext) => false;

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroNextToActions(hero, card);

            // Recorded before the move action is yielded so the cantrip draw later targets the
            // potion's original square rather than the hero's. It is null when the card has no
            // board location, in which case no draw is yielded.
            BoardLocation? oldBoardLocation  = card.hasBoardLocation ? card.boardLocation.location : (BoardLocation?) null;

            // Move card to hero position
            if (hero.hasBoardLocation)
            {
                // Skipped when the hero has no board location, so no move action is emitted before
                // the destroy.
                yield return new MovePotionToConsumeAction(card.iD.value,  hero.boardLocation.location);
            }

            // The card data ID is captured before the destroy action is yielded, so OnConsume and
            // the deck removal work from the data rather than the entity.
            var cardID = card.card.data;
            yield return new TriggerSoundAction("usePotion");
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);

            // Subclass effects are emitted after the sound and destroy actions.
            foreach (var action in OnConsume(hero, cardID, context)) yield return action;
            
            // With the default IsCantripActive of true, every consumed potion yields a draw at its
            // old location and a permanent removal from the deck. A subclass returning false
            // yields neither.
            if (IsCantripActive())
            {
                if (oldBoardLocation.HasValue) yield return new DrawCardAction(oldBoardLocation.Value);
                yield return new PermanentlyRemoveCardFromDeckAction(cardID);
            }
            
            // Like the other behaviors, this counter only updates once enumeration reaches past
            // the last consume action.
            context.UpdateDungeonRunStats(old => old.Update("consumedPotions", 1));
        }
        public abstract IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context);

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Unused potions go back to the draw pile rather than being destroyed, regardless of
            // the removal reason.
            yield return new MoveCardToDrawPileAction(card.iD.value);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The loop variable is unused: the body runs once per matching buff, so two buffs
            // apply the OnConsume effects twice and no buff yields nothing. Each run is wrapped in
            // activate and deactivate actions.
            foreach (var unused in context.FilterBuffs<CeridwensEarringBuff>())
            {
                yield return new ActivateCardAction(card.iD.value, true);
                foreach (var action in OnConsume(hero, card.card.data, context)) yield return action;
                yield return new DeactivateCardAction(card.iD.value);
            }
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card) => false;
        public ICantrippingCardBehavior.CantripTarget GetCantripType()
        {
            return ICantrippingCardBehavior.CantripTarget.DrawOntoBoard;
        }

        /// <summary>
        /// Virtual so individual potions can opt out of the draw-and-remove cantrip step in
        /// OnInteraction.
        /// </summary>
        public virtual bool IsCantripActive()
        {
            return true;
        }
        public bool ApplyDrawFilter(IGameOrSimEntity candidate) => true;
        public ICantrippingCardBehavior.CantripTrigger GetCantripTrigger()
        {
            return ICantrippingCardBehavior.CantripTrigger.Interact;
        }
    }
}
