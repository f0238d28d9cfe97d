/*
 * Supplies the shared behavior for contraption cards: fixed type, glow and removal settings, empty
 * defaults for most lifecycle hooks, and a fixed activation sequence. OnInteraction is the one
 * path subclasses hook into. It emits movement, animation and sound actions, then whatever the
 * subclass's OnActivate yields, and finally bumps the run statistic. HasOmniInteract ties three
 * members together: it makes AllowsInteractionVia return an empty path, turns
 * InteractionByTeleport on, and skips the walk next to the card.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using Core.Action;
using Core.Card;
using Core.Service;
using Newtonsoft.Json.Linq;

namespace CardStuff.Card
{
    public abstract class BasicContraptionCardBehavior : ICardBehavior, IFinalCardBehavior
    {
        public CardType CardType => CardType.Contraption;
        public virtual InteractionType InteractionType => InteractionType.Activate;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;

        public virtual bool IsFinal => false;

        /// <summary>
        /// When overridden to true, no reach path is required and the hero is not moved next to the
        /// card before activation.
        /// </summary>
        protected virtual bool HasOmniInteract => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public virtual BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext)
        {
            // An empty array, not null, is returned here, so omni cards report a path even when
            // hasReachableVia is false; null is left for non-omni cards without a reachable path.
            if (HasOmniInteract) return new BoardLocation[] { };
            
            return !card.hasReachableVia ? null : card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card, 
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext) => HasOmniInteract;

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (!HasOmniInteract)
            {
                // Skipped for omni-interact cards, which InteractionByTeleport marks as reached by
                // teleport instead.
                yield return CombatService.MoveHeroNextToActions(hero, card);
            }

            // Passes the subclass's IsQuickActivate and IsSlowActivate values, both false unless
            // overridden, as animation parameters.
            yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("interact", new Dictionary<string, object>()
            {
                {"quick", IsQuickActivate},
                {"slow", IsSlowActivate}
            }));
            yield return new TriggerSoundAction("activate");

            // Yielded before any subclass action, so the placeholder always precedes the
            // activation effects in the action stream.
            yield return new BeforeActivateContraptionPlaceholderAction(card.iD.value);
            foreach (var action in OnActivate(hero, card, context)) yield return action;
            // Runs only once the caller has enumerated past every OnActivate action, because
            // iterator bodies execute lazily; stopping enumeration early leaves the statistic
            // unchanged.
            context.UpdateDungeonRunStats(old => old.Update("contraptionsActivated", 1));
        }
        
        /// <summary>
        /// Each subclass yields its effect here; these actions follow the movement, animation,
        /// sound and placeholder actions.
        /// </summary>
        protected abstract IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimEntity card, IGameOrSimContext gameOrSimContext)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, unlike the neighboring hooks that use yield
        /// break.
        /// </summary>
        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang = "en")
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

        /// <summary>
        /// Get-only virtual properties default to false; subclasses override them to change the
        /// interact animation parameters.
        /// </summary>
        public virtual bool IsSlowActivate { get; }

        public virtual bool IsQuickActivate { get; }
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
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

        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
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

        public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Destroys the card instead of moving it to a pile. At end of round the reason value 0
            // is passed and the fourth flag is false; for any other reason it is value 1 with the
            // flag true.
            yield return new DestroyCardAction(card.iD.value, (DestroyCardReason) (reason == RemoveFromBoardReason.EndOfRound ? 0 : 1), false,
                reason != RemoveFromBoardReason.EndOfRound, false);
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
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
    }
}
