/*
 * Supplies the shared behavior for sin cards, which the hero atones for after walking next to
 * them. OnInteraction emits the movement, sound and atonement placeholder actions, then the
 * subclass's OnPickup actions, and finally increments the run statistic. Sins carry the Sin tag
 * and report themselves as draw-onto-board cantrips triggered by interaction, but keep the cantrip
 * switched off unless a subclass enables it. Removal from the board depends on whether the card is
 * ethereal.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicSinCardBehavior : ICardBehavior, ICantrippingCardBehavior, ITaggedCardBehavior
    {
        public CardType CardType => CardType.Sin;
        public InteractionType InteractionType => InteractionType.Cast;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;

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

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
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
            // Reach comes only from the card's precomputed path; a card without one reports null.
            if (!card.hasReachableVia) return null;
            
            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card, 
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext) => false;

        /// <summary>
        /// Unlike the potion path, this sequence yields no destroy or deck-removal action for the
        /// card itself, and IsCantripActive is not checked here.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroNextToActions(hero, card);
            yield return new TriggerSoundAction("pickupSin");
            // Yielded before OnPickup, so the atonement marker always precedes the subclass's
            // effects.
            yield return new AtoneSinPlaceholderAction();
            foreach (var action in OnPickup(hero, card, context)) yield return action;
            // Executes only after the caller enumerates past every OnPickup action, because the
            // iterator runs lazily.
            context.UpdateDungeonRunStats(old => old.Update("atonedForYourSins", 1));
        }
        
        /// <summary>
        /// Each sin defines its effect here, receiving the card entity rather than only a data ID
        /// as potions do.
        /// </summary>
        protected abstract IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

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
            // ethereal sins should be destroyed instead of moved to the draw pile
            if (card.isEthereal)
            {
                // Reason value 0 at end of round and 1 otherwise. The fourth flag is false in both
                // cases, unlike contraptions and props, which pass true outside end of round.
                yield return new DestroyCardAction(card.iD.value, (DestroyCardReason) (reason == RemoveFromBoardReason.EndOfRound ? 0 : 1), false, false);
            }
            else
            {
                yield return new MoveCardToDrawPileAction(card.iD.value);
            }
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card) => false;
        /// <summary>
        /// Together with GetCantripTrigger and ApplyDrawFilter, this describes a cantrip that draws
        /// onto the board on interaction; IsCantripActive below reports false unless overridden.
        /// </summary>
        public ICantrippingCardBehavior.CantripTarget GetCantripType()
        {
            return ICantrippingCardBehavior.CantripTarget.DrawOntoBoard;
        }
        
        public ICantrippingCardBehavior.CantripTrigger GetCantripTrigger()
        {
            return ICantrippingCardBehavior.CantripTrigger.Interact;
        }

        /// <summary>
        /// Accepts every candidate, so no card is excluded from a cantrip draw.
        /// </summary>
        public bool ApplyDrawFilter(IGameOrSimEntity candidate) => true;

        public virtual bool IsCantripActive()
        {
            // Cantrip is deactivated by default
            return false;
        }

        /// <summary>
        /// Yields exactly one tag, Sin. Unlike the potion base, this method is not virtual, so
        /// subclasses cannot override it.
        /// </summary>
        public IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Sin;
        }

        public IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }
    }
}
