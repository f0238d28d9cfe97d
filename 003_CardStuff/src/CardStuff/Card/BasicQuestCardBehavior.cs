/*
 * Common base for quest cards, giving them fixed type, interaction and glow values and no-op
 * handlers for most card events. The only live behaviour is the target-floor description
 * placeholder, read from the current dungeon run, and moving the card into the quests area when a
 * room starts while it is in a pile. Subclasses supply the icon key, the English description text
 * and any related cards.
 */
using Base.Card;
using Base.Board;
using Core.Card;
using System.Collections.Generic;
using Base.Modules;
using CardStuff.Service;
using Action;
using Core.Action;
using Base.Utils;
using CardStuff.Utils;

namespace CardStuff.Card
{
    public abstract class BasicQuestCardBehavior : ICardBehavior {        
        public abstract string QuestIcon { get; }
        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        public CardType CardType => CardType.Quest;
        public InteractionType InteractionType => InteractionType.None;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        /// <summary>
        /// Quest cards report immunity to removal from the board, and their removal hook yields no
        /// actions.
        /// </summary>
        public bool ImmuneToBeingRemovedFromBoard => true;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers must accept null here.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return null;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        /// <summary>
        /// Resolves the quest's target floor for the {targetFloor} description slot, falling back
        /// to defaultFloor outside a dungeon run or when the run reports -1. The floor is
        /// zero-based and is shifted by one for display: with no run and the default of 9,
        /// RomanNumerals.To receives 10. A null numeral becomes an empty string.
        /// </summary>
        private (string, object) GetQuestTargetPlaceholder(IGameOrSimEntity card, string lang, int defaultFloor = 9)
        {
            int floor;
            // Any game state that is not a DungeonRunState skips the lookup and uses the default
            // floor.
            if (GameStateService.Get() is DungeonRunState drs)
            {
                floor = DungeonRunBuilder.GetQuestTargetFloor(card.card.data.BaseID, drs);
                if (floor == -1)
                {
                    floor = defaultFloor;
                }
            }
            else
            {
                floor = defaultFloor;
            }
            return ("targetFloor", RomanNumerals.To(floor + 1, false, lang) ?? "");
        }

        /// <summary>
        /// Virtual so subclasses can add more placeholders; overrides that still want the target
        /// floor must yield it themselves.
        /// </summary>
        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card,
            IGameOrSimContext context, string lang)
        {
            yield return GetQuestTargetPlaceholder(card, lang);
        }

        public IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        /// <summary>
        /// Unlike the other handlers, this returns null instead of an empty sequence, so callers
        /// must check for null before enumerating.
        /// </summary>
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }

        /// <summary>
        /// This is an iterator, so the move to the quests area happens only when the caller
        /// enumerates the result; the sequence itself is always empty.
        /// </summary>
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            CardUtils.MoveCardToQuests(card, gameOrSimContext);
            yield break;
        }
    }
}
