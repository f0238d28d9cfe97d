/*
 * Behaviour of the hero card itself. Nearly every hook is a no-op: interaction type None, no
 * interaction locations, no description text and no keywords. The hero cannot be removed from the
 * board either. Its only real work is in OnCreate, which marks the entity as the hero and puts it
 * in the room. A few hooks return null rather than an empty sequence, so their callers must treat
 * null as "no actions".
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// The hero card (knight, rogue, mage). It is the player, not something the player interacts
    /// with; its health comes from CreateHero, its attack and defense from the equipped gear.
    /// </summary>
    public class HeroCardBehavior : ICardBehavior
    {
        public CardType CardType => CardType.Hero;
        public InteractionType InteractionType => InteractionType.None;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        /// <summary>
        /// The hero is immune to removal from the board. Effects that try to remove it, such as
        /// retreats, leave it in place.
        /// </summary>
        public bool ImmuneToBeingRemovedFromBoard => true;

        /// <summary>
        /// With no allowed interaction locations and InteractionType None, the player never
        /// interacts with this card.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => null;
        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context) { yield break; }
        /// <summary>
        /// This hook and the end-of-turn and exit-room hooks return null, not an empty sequence.
        /// </summary>
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;
        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext) { yield break; }
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) { yield break; }
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason) { yield break; }
        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }

        /// <summary>
        /// No base description. Any shown text comes only through the dynamic placeholder below.
        /// </summary>
        public string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
        public IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield break; }
        // The German table shows "{description}"; the other tables show nothing.
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) { yield return ("description", ""); }
        public IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }

        /// <summary>
        /// CreateHero sets health and board location; the entity becomes the context's hero here.
        /// </summary>
        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // isHero is the flag that hero-targeted spells such as Flame Dance and Rearrangement
            // test in IsValidTarget.
            e.isHero = true;
            // The room state starts as InRoom.
            e.AddHeroRoomState(HeroRoomState.InRoom);
        }

        /// <summary>
        /// The hero never asks for the player's attention.
        /// </summary>
        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }
}
