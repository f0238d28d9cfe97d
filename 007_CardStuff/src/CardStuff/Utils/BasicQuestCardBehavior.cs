/*
 * Base behavior shared by quest cards: it fixes the card type, no interaction, a move-over glow
 * and immunity to board removal, and leaves nearly every event hook empty. Subclasses supply the
 * icon, the English description, dynamic placeholders and the quest-details match, and may add
 * keywords, related cards, an action interceptor or a start-quest response. Its one active hook,
 * on room start in a pile, moves the card to the quests area in the first room or on a mezzanine.
 * It attaches the subclass interceptor only when the card is not on the mezzanine.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using Core.Card;
using Godot;

namespace CardStuff.Utils
{
	public abstract class BasicQuestCardBehavior : ICardBehavior
	{
		public CardType CardType => CardType.Quest;
		
		public abstract string QuestIcon { get; }
		
		public InteractionType InteractionType => InteractionType.None;
		
		public CardGlowType CardGlowType => CardGlowType.MoveOver;
		
		public bool ImmuneToBeingRemovedFromBoard => true;

		public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

		public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => null;
		
		public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;
		
		public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

		public abstract IEnumerable<(string placeholder, object value)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang);

		public abstract bool IsCorrespondingQuestDetails(IQuestDetails qd);
		
		protected (string, object) GetQuestTargetPlaceholder(IGameOrSimEntity card, string lang, int questFloorSpan, int offset = 0)
		{
			// Floor 9 is used when the card carries no quest details of the requested type.
			var targetFloor = 9;
			if (GetQuestDetails<IQuestDetails>(card) is { } qd)
			{
				targetFloor = qd.StartFloor + questFloorSpan;
			}

			// The displayed floor adds 1 and the offset to the target: start floor 2, span 3 and
			// offset 0 pass 6 to RomanNumerals.To; an empty string stands in if that returns null.
			return ("targetFloor", RomanNumerals.To(targetFloor + 1 + offset, false, lang) ?? "");
		}

		/// <summary>
		/// Gives null when the card has no quest details or its details are not of type D, so
		/// callers must check before use.
		/// </summary>
		protected static D GetQuestDetails<D>(IGameOrSimEntity card) where D : class, IQuestDetails => card.hasQuestDetails ? card.questDetails.details as D : null;

		public IEnumerable<(string placeholder, object value)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
		{
			yield break;
		}
		
		public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}
		
		public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}
		
		public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
		{
		}

		public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero,
			IGameOrSimEntity card, IGameOrSimContext context)
		{
			return null;
		}

		public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
			BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext gameOrSimContext)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card,
			IGameOrSimContext context, RemoveFromBoardReason reason)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
			IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public bool RequiresAttention(IGameOrSimEntity card)
		{
			return false;
		}

		public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context, bool onMezzanine)
		{
			// Outside the first room and off the mezzanine, the card stays in its pile unchanged.
			if ((context.IsFirstRoom || onMezzanine))
			{
				CardUtils.MoveCardToQuests(card, context);

				// On the mezzanine the card is moved but gets no interceptor; a subclass whose
				// CreateActionInterceptor returns null also gets none.
				if (!onMezzanine && CreateActionInterceptor() is { } ai)
				{
					card.AddActionInterceptorSource(ai);
				}
			}

			yield break;
		}

		/// <summary>
		/// Subclasses override this to hook into actions; the default null means no interceptor
		/// source is added.
		/// </summary>
		protected virtual IActionInterceptor CreateActionInterceptor() => null;

		public virtual IEnumerable<IActionData> OnStartQuest(IGameOrSimEntity card, BoardLocation sourceLocation,
			IGameOrSimContext context)
		{
			yield break;
		}
	}
}
