/*
 * Provides the shared behavior of affliction cards: a fixed card type, cast-style interaction and
 * glow, the Affliction tag, and mostly empty lifecycle hooks. Subclasses supply the description
 * text and the pickup effect. Interacting with one of these cards first yields an action that
 * moves the hero next to the card, then streams whatever actions the subclass's OnPickup produces.
 * The card can be reached only along its smoothed four-neighbour path, and only when it has a
 * reachableVia component. When something tries to remove the card from the board, it goes to the
 * draw pile instead.
 */
using System.Collections.Generic;
using Core.Card;
using Action;
using Core.Action;
using Core.Service;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Component;

namespace CardStuff.Card
{
	public abstract class BasicAfflictionCardBehavior : ICardBehavior, IUpgradeableCardBehavior, ITaggedCardBehavior
	{
		public CardType CardType => CardType.Affliction;

		public InteractionType InteractionType => InteractionType.Cast;
		public CardGlowType CardGlowType => CardGlowType.Interact;
		public bool ImmuneToBeingRemovedFromBoard => false;

		/// <summary>
		/// Defaults to the repository-wide cap, and subclasses may override it. The upgrade popup
		/// still refuses Affliction cards whatever this value is.
		/// </summary>
		public virtual int MaxUpgrade => CardRepository.GlobalMaxUpgrade;

		public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
		{
			yield break;
		}

		public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
		{
			return null;
		}

		public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);



		public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		/// <summary>
		/// Every subclass gets the Affliction tag unless it overrides this method without yielding
		/// it.
		/// </summary>
		public virtual IEnumerable<CardTag> ProvidesTags()
		{
			yield return CardTag.Affliction;
		}

		public virtual IEnumerable<CardTag> RequiresTags()
		{
			yield break;
		}

		public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
		{
			return false;
		}

		/// <summary>
		/// Returns null when the card has no reachableVia component. Otherwise it hands back the
		/// precomputed smoothed path unchanged, so the reach rules come entirely from whatever
		/// filled that component.
		/// </summary>
		public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
			IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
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

		/// <summary>
		/// The move action is yielded before any pickup action, so the pickup effects run with the
		/// hero already beside the card. Because both are lazy, OnPickup is called only once the
		/// caller enumerates past the move.
		/// </summary>
		public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield return CombatService.MoveHeroNextToActions(hero, card);

			foreach (var action in OnPickup(hero, card, context))
			{
				yield return action;
			}
		}
		protected abstract IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

		public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			return null;
		}

		public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero,
			IGameOrSimEntity card, GameContext context)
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
		/// <summary>
		/// The default for every removal reason is to send the card back to the draw pile rather
		/// than take it out of the deck.
		/// </summary>
		public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
		{
			yield return new MoveCardToDrawPileAction(card.iD.value, true);
		}

		public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
		{
		}

		public virtual bool RequiresAttention(IGameOrSimEntity card)
		{
			return false;
		}
	}
}
