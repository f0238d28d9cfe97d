/*
 * Implements the shared behaviour of sin cards, which are cast-interacted cards the hero reaches
 * along a path. Interacting yields, in order, a move of the hero next to the card, a pickup sound,
 * an atone placeholder action, and then the subclass's OnPickup actions, before updating the run
 * stat "atonedForYourSins" with 1. Removal from the board destroys ethereal sins and sends the
 * others back to the draw pile. Subclasses must supply the English description and the pickup
 * actions, and may add placeholders, keywords, related cards or creation logic. Most other hooks
 * yield nothing or return null.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicSinCardBehavior : ICardBehavior, ICantrippingCardBehavior
    {
        #region Properties

        public CardType CardType => CardType.Sin;
        public InteractionType InteractionType => InteractionType.Cast;
        public CardGlowType CardGlowType => CardGlowType.Interact;

        public bool ImmuneToBeingRemovedFromBoard => false;

        #endregion

        #region Text Generation
        
        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            return Enumerable.Empty<(string, object)>();
        }

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        
        /// <summary>
        /// Returns null rather than an empty sequence, unlike the static placeholder, keyword and
        /// related-card methods.
        /// </summary>
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            return null;
        }
        

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return Enumerable.Empty<KeywordID>();
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return Enumerable.Empty<CardDataID>();
        }
        #endregion

        #region Interaction

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns null when the card has no reachableVia component; otherwise it returns the
        /// smoothed four-neighbour path stored on that component.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            if (!card.hasReachableVia )
                return null;

            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        #endregion

        #region Logic

        /// <summary>
        /// This is an iterator, so its steps run lazily in the order they are enumerated.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroNextToActions(hero, card);
            yield return new TriggerSoundAction("pickupSin");
            yield return new AtoneSinPlaceholderAction();
            // The subclass's pickup actions come after the atone placeholder and before the stat
            // update.
            foreach (var action in OnPickup(hero, card, context))
            {
                yield return action;
            }
            // This runs only once the consumer enumerates past the last pickup action, so stopping
            // enumeration early skips the stat update.
            context.UpdateDungeonRunStats(old => old.Update("atonedForYourSins", 1));
        }

        protected abstract IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Returns null here, where several other hooks use yield break to give an empty sequence.
        /// </summary>
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// Unlike the other hooks, this takes the concrete GameEntity and GameContext types rather
        /// than the IGameOrSim interfaces.
        /// </summary>
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // ignore, because interactable cards aren't affected by enemy turn while on board
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext,
            bool onMezzanine)
        {
            yield break;
        }
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Ethereal sins are destroyed; the reason is EndOfRound only for end-of-round removal,
            // Other for every other reason.
            if (card.isEthereal)
            {
                yield return new DestroyCardAction(card.iD.value, reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other);
            }
            else
            {
                // Non-ethereal sins are not destroyed; they go back to the draw pile whatever the
                // removal reason.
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
            // Implement this if your card needs something special to happen whenever it is created.
        }
        
        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }

        #endregion

        #region Cantrip Behavior

        /// <summary>
        /// Sins draw onto the board when triggered by interaction, but IsCantripActive returns
        /// false here, so a subclass must override it to opt in.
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
        /// Accepts every candidate, so no draw filtering applies.
        /// </summary>
        public bool ApplyDrawFilter(IGameOrSimEntity candidate)
        {
            return true;
        }

        public virtual bool IsCantripActive()
        {
            return false;
        }

        #endregion

    }
}
