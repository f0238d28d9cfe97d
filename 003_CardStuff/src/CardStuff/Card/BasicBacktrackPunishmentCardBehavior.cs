/*
 * Supplies the shared behaviour of punishment cards that the hero collects by moving onto them.
 * Subclasses decide whether pickup is allowed, what the English text says and which actions pickup
 * yields. This base fixes the card type, interaction, glow and upgrade cap. Nearly every lifecycle
 * hook is inert and returns an empty sequence, null, false or nothing. The active hook is removal,
 * which sends the card back to the draw pile instead of taking it off the board, in line with its
 * immunity flag.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Godot;

namespace CardStuff.Card
{
    public abstract class BasicBacktrackPunishmentCardBehavior : IUpgradeableCardBehavior
    {
        public CardType CardType => CardType.Punishment;



        public InteractionType InteractionType => InteractionType.Collect;

        /// <summary>
        /// Together with OnTryToRemoveFromBoard below, this keeps the card in play: any removal
        /// attempt becomes a move to the draw pile.
        /// </summary>
        public bool ImmuneToBeingRemovedFromBoard => true;


        public CardGlowType CardGlowType => CardGlowType.MoveOver;

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        public abstract bool CanBePickedUp(int quality, IGameOrSimContext context);

        public abstract IEnumerable<IActionData> OnPickup(CardDataID cardID, IGameOrSimContext context, Vector2 cardPosition);

        public int MaxUpgrade { get => MaxUpgradeStatic; }

        /// <summary>
        /// Static so the cap of 9 can be read without an instance, and the instance property
        /// returns the same value, so the two always agree.
        /// </summary>
        public static int MaxUpgradeStatic { get => 9; }

        public virtual IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence. Subclasses whose text has a {cost} or
        /// {fatigue} token override this to supply that token's value.
        /// </summary>
        public virtual IEnumerable<ValueTuple<string, object>>? GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        public BoardLocation[]? AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return null;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Hooks typed as nullable return null here while the others yield nothing, so callers of
        /// these hooks must accept both forms of no actions.
        /// </summary>
        public IEnumerable<IActionData>? OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }


        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public IEnumerable<IActionData>? OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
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

        public IEnumerable<IActionData>? OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// This is the one hook here that produces an action. Whatever the reason given, the card
        /// is moved back to the draw pile by its entity ID instead of being removed.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield return new MoveCardToDrawPileAction(card.iD.value, true);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }
    }
}
