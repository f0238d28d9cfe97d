/*
 * Base behaviour for affliction cards, which the hero triggers by casting rather than by
 * collecting. Interaction first produces the hero-movement actions and then whatever pickup
 * actions the subclass yields. Most lifecycle hooks are empty defaults, and only some are virtual.
 * Descriptions, keywords and related cards are empty unless overridden, and the only tag provided
 * is Affliction. When the card is removed from the board it is sent back to the draw pile rather
 * than destroyed.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;
using Service;

namespace Core.Card;

/// <summary>
/// Subclasses must supply the English base description and the pickup actions. Every other member
/// has a default here.
/// </summary>
public abstract class BasicAfflictionCardBehavior : ICardBehavior, IUpgradeableCardBehavior, ITaggedCardBehavior
{
	public CardType CardType => CardType.Affliction;
	public InteractionType InteractionType => InteractionType.Cast;
	public CardGlowType CardGlowType => CardGlowType.Interact;
	public bool ImmuneToBeingRemovedFromBoard => false;
	
	/// <summary>
	/// Defaults to the shared global upgrade cap. A subclass can override it to set a different cap
	/// for one card.
	/// </summary>
	public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

	public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
	
	public virtual IEnumerable<(string placeholder, object valueToModel)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
	{
		yield break;
	}

	/// <summary>
	/// Returns null rather than an empty sequence. Because this method is not virtual, subclasses
	/// cannot add dynamic placeholders through it.
	/// </summary>
	public IEnumerable<(string placeholder, object valueToModel)>? GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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
	/// Overrides replace this sequence entirely, so an override that should keep the Affliction tag
	/// must yield it itself.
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

	public BoardLocation[]? AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
	{
		// A card without reachability data yields null instead of a path. Otherwise the
		// 4-neighbour smoothed path is used.
		if (!card.hasReachableVia)
		{
			return null;
		}
		return card.reachableVia.smoothed4NeighborPath;
	}

	public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
	{
		return false;
	}

	public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		// The movement actions are yielded before any pickup action, so the caller receives the
		// hero move first and the subclass effect after it.
		yield return CombatService.MoveHeroNextToActions(hero, card);
		foreach (var actionData in OnPickup(hero, card, context)) 
		{
			yield return actionData;
		}
	}

	/// <summary>
	/// Produces the affliction's own effect. In this class it is reached only through
	/// OnInteraction, after the hero-movement actions.
	/// </summary>
	protected abstract IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

	public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
	{
		yield break;
	}

	public virtual IEnumerable<IActionData>? OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		return null;
	}

	public IEnumerable<IActionData>? OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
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

	public IEnumerable<IActionData>? OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		return null;
	}

	public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
	{
		// Unlike ethereal armor, afflictions are never destroyed here. The default is to return
		// the card to the draw pile, and subclasses may override that.
		yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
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

	public virtual bool RequiresAttention(IGameOrSimEntity card) => false;
}
