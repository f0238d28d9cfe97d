/*
 * Fills in the card-behavior contract for loot so subclasses only supply OnCollect. Interacting
 * first moves the hero onto the card, then runs OnCollect; removal from the board destroys the
 * card, and the remaining turn and room hooks yield an empty sequence or return null. The gold
 * variant collects its Worth at the card's position and then destroys the card.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using Core.Action;
using Core.Service;
using Godot;

namespace Core.Card
{
    /// <summary>
    /// Base for loot: the hero walks onto the card and collects it.
    /// </summary>
    public abstract class BasicLootCardBehavior : ICardBehavior
    {
        public CardType CardType => CardType.Loot;
        public InteractionType InteractionType => InteractionType.Collect;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// Runs after the move onto the card has been yielded; its actions follow in the order
        /// given.
        /// </summary>
        public abstract IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            // Interaction is allowed only along the smoothed path stored on reachableVia; a card
            // without reachableVia gives null.
            return card.hasReachableVia ? card.reachableVia.smoothedOnTargetPath : null;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        /// <summary>
        /// Being an iterator, nothing here runs until enumerated, and OnCollect is not even called
        /// until the move action has been taken.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroOntoActions(context, card);
            foreach (var a in OnCollect(hero, card, context))
            {
                yield return a;
            }
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Returns null, not an empty sequence, as do the turn-end, exit-room and
        /// dynamic-placeholder hooks below.
        /// </summary>
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        /// <summary>
        /// End of round maps to the end-of-room reason; every other reason maps to Other.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield return new DestroyCardAction(card.iD.value,
                reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other, false);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Loot shows no text unless a subclass overrides this.
        /// </summary>
        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;

        public IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Nothing is set up on creation.
        /// </summary>
        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }

    /// <summary>
    /// Loot worth a fixed amount of gold.
    /// </summary>
    public abstract class BasicGoldLootCardBehavior : BasicLootCardBehavior
    {
        /// <summary>
        /// Amount of gold one collection grants.
        /// </summary>
        public abstract int Worth { get; }

        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Gold is collected before the card is destroyed; the position falls back to the
            // origin when the card is not a GameEntity or has no position.
            yield return new CollectGoldAction(Worth, card is GameEntity e && e.hasPosition ? e.position.value : Vector2.Zero);
            // Here the third argument is true, where removal from the board passes false.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, true);
        }
    }
}
