using System.Collections.Generic;
using Action;
using Base.Board;
using Core.Action;
using Core.Card;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Card
{
    /// <summary>
    /// Base contract for every card: interaction, turn and room hooks, description and creation.
    /// </summary>
    public interface ICardBehavior
    {
        /// <summary>
        /// Returns the locations from which the card can be interacted with, given the current
        /// weapon and spell.
        /// </summary>
        BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext);

        /// <summary>
        /// Tells whether interaction happens by teleport instead of adjacency.
        /// </summary>
        bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext);

        /// <summary>
        /// Tells whether the origin matters when interacting, for example for direction-dependent
        /// effects.
        /// </summary>
        bool IsOriginRelevantWhenInteracting(IGameOrSimContext context);

        CardType CardType { get;}
        InteractionType InteractionType { get; }
        CardGlowType CardGlowType { get; }

        // What should happen to the card, while the player interacts with the card.
        IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        // What should happen to the card, when the interaction is over
        IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationBeforeInteraction,
            IGameOrSimContext context);

        // At the beginning of a monster(and only a monster) turn
        IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        // At the end of a monster(and only a monster) turn
        IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        // At the end of a turn (after a monster as well as after a interaction)
        // only when on board or equipped as a trinket
        IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        /// <summary>
        /// Runs at room start for a card on the board or equipped as a trinket.
        /// </summary>
        IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext);

        /// <summary>
        /// Runs at room start for a card still in a pile; onMezzanine flags the mezzanine case.
        /// </summary>
        IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext, bool onMezzanine);

        // At the end of a room, when the hero has moved next to the door
        IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        /// <summary>
        /// When true, attempts to remove the card from the board are expected to be resisted.
        /// </summary>
        bool ImmuneToBeingRemovedFromBoard { get; }

        /// <summary>
        /// Lets the card react to an attempt to remove it, given the reason.
        /// </summary>
        IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context,
            RemoveFromBoardReason reason);

        /// <summary>
        /// Runs after the card is turned face up.
        /// </summary>
        IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        /// <summary>
        /// Runs after the card is moved into a pile.
        /// </summary>
        IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        #region DESCRIPTION

        /// <summary>
        /// English base text; quality and ethereal state can change the wording.
        /// </summary>
        string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        /// <summary>
        /// Placeholders that depend only on quality, loop index and language.
        /// </summary>
        IEnumerable<(string Identifier, object Value)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang);
        /// <summary>
        /// Placeholders read from the live card and context at display time.
        /// </summary>
        IEnumerable<(string Identifier, object Value)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang);
        /// <summary>
        /// Keywords whose explanations appear with the card.
        /// </summary>
        IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context);

        #endregion

        /// <summary>
        /// Cards shown alongside this one as references.
        /// </summary>
        IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context);

        /// <summary>
        /// Called when the entity is created, to set up its initial components.
        /// </summary>
        void OnCreate(IGameOrSimEntity e, IGameOrSimContext context);

        /// <summary>
        /// Tells whether the card should be highlighted for the player.
        /// </summary>
        bool RequiresAttention(IGameOrSimEntity card);
    }
}
