/*
 * Base class for NPC cards that the hero interacts with during combat. It fixes the card type,
 * glow and interaction settings, and leaves only the interaction effect (OnInteract) and the
 * English description to subclasses. An interaction first yields the action that moves the hero
 * next to the card, then the subclass's actions, in that order. Interaction is offered only when
 * the card carries a reachable path. Any attempt to remove the card from the board sends it to the
 * draw pile instead, and most other lifecycle hooks produce nothing.
 */
using Action;
using Base;
using Base.Board;
using Base.Card;
using Base.Utils;
using Core.Action;
using Core.Card;
using Core.Service;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;


namespace CardStuff.Card
{
    public abstract class BasicInCombatNPCCardBehavior : ICardBehavior
    {
        protected BasicInCombatNPCCardBehavior() { }

        /// <summary>
        /// Subclass hook for the actions that follow once the hero is next to the card;
        /// OnInteraction enumerates it lazily after the move action.
        /// </summary>
        protected abstract IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

        public CardType CardType => CardType.NPC;

        public InteractionType InteractionType => InteractionType.None;

        public CardGlowType CardGlowType => CardGlowType.Interact;

        public bool ImmuneToBeingRemovedFromBoard => false;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns null when the card has no reachableVia component, which offers no route;
        /// otherwise returns the smoothed four-neighbour path stored on that component. It is
        /// virtual so subclasses can change how the card is reached.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            if (!card.hasReachableVia)
            {
                return null;
            }
            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The move comes first so the subclass actions run with the hero already adjacent;
            // since this is an iterator, neither part runs until the caller enumerates.
            yield return CombatService.MoveHeroNextToActions(hero, card);
            foreach (var data in OnInteract(hero, card, context))
            {
                yield return data;
            }
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IActionData OnAfterDestroy(IGameOrSimEntity card, BoardLocation lastBoardLocation, IGameOrSimContext context)
        {
            return NoopAction.Instance;
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, unlike the static placeholder method above.
        /// </summary>
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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

        /// <summary>
        /// Getter-only auto-properties stay false unless a subclass overrides them.
        /// </summary>
        protected virtual bool IsSlowActivate { get; }

        protected virtual bool IsQuickActivate { get; }

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Returns null, not an empty sequence, as do OnBeforeEnemyTurnWhileOnBoardAndFlipped
            // and OnExitRoomWhileOnBoardOrTrinket.
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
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
            // Ignores the removal reason: every attempt yields a single move of this card back to
            // the draw pile.
            yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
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

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }
    }
}
