/*
 * Base behaviour for armor gear cards. The hero collects the card, and it is then equipped either
 * immediately or later through slow interaction, depending on IsSlowEquip. Each blocked hit lowers
 * the armor's defense modifier. Once its final defense is at or below zero, the armor requests its
 * own drop. An active ArmorOmniEquipBuff changes how interaction works: the reachability path is
 * skipped, and the card is swapped onto the hero's location instead of the hero moving. Ethereal
 * armor is destroyed in the two places where normal armor would be dropped or returned to the draw
 * pile.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;

namespace Core.Card;

public abstract class BasicArmorCardBehavior : ICardBehavior, IEquipableGearCardBehavior, ITaggedCardBehavior, IUpgradeableCardBehavior
{
	public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
	{
		yield break;
	}

	/// <summary>
	/// Subclasses define the defense number. The textual form and the default resolved value both
	/// read it.
	/// </summary>
	protected abstract int GetSimpleDefenseValue(IGameOrSimEntity card);

	public string GetTextualDefenseValue(IGameOrSimEntity card)
	{
		return string.Format("{0}", GetSimpleDefenseValue(card));
	}

	/// <summary>
	/// The default ignores the context and never returns null. Overrides may return null or a
	/// context-dependent value.
	/// </summary>
	public virtual int? TryGetResolvedDefenseValue(IGameOrSimEntity entity, IGameOrSimContext context)
	{
		return GetSimpleDefenseValue(entity);
	}

	public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
	{
		return "";
	}

	public IEnumerable<(string, object)>? GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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

	public virtual IEnumerable<CardTag> ProvidesTags()
	{
		yield break;
	}

	public virtual IEnumerable<CardTag> RequiresTags()
	{
		yield break;
	}

	public CardType CardType => CardType.Armor;
	public InteractionType InteractionType => InteractionType.Collect;
	public CardGlowType CardGlowType => CardGlowType.MoveOver;
	public bool ImmuneToBeingRemovedFromBoard => false;
	
	
	/// <summary>
	/// When true, the equip request moves out of OnInteraction and into OnSlowInteraction.
	/// </summary>
	public virtual bool IsSlowEquip => false;
	/// <summary>
	/// When true, a quick-turn action is queued before any equip request. With both flags false,
	/// equipping happens at once and no quick turn is set.
	/// </summary>
	public virtual bool IsQuickEquip => false;
	
	public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

	public virtual bool IsArcana => false;

	public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
	{
		return false;
	}

	public BoardLocation[]? AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
	{
		// With the omni-equip buff active, an empty path is returned before the reachability
		// check. This means even a card with no reachability data gets a non-null result.
		if (gameOrSimContext.FilterBuffs<ArmorOmniEquipBuff>().Any())
		{
			return [];
		}
		if (!card.hasReachableVia)
		{
			return null;
		}
		// Armor uses the on-target path, whereas afflictions use the 4-neighbour path.
		return card.reachableVia.smoothedOnTargetPath;
	}

	public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon, IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
	{
		return false;
	}

	public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		// This mirrors the buff check in AllowsInteractionVia. With the buff the card is moved to
		// the hero by a swap; without it the hero moves onto the card.
		if (context.FilterBuffs<ArmorOmniEquipBuff>().Any())
		{
			// Under the buff, a hero with no board location produces no movement action, but the
			// quick-turn and equip steps below still run.
			if (hero.hasBoardLocation)
			{
				yield return new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location,
					MoveReason.Swap);
			}	
		}
		else
		{
			yield return CombatService.MoveHeroOntoActions(context, card);
		}
		
		
		if (IsQuickEquip)
		{
			yield return new SetQuickTurnAction(true);
		}

		// Slow-equip cards skip equipping here. OnSlowInteraction later issues the same request
		// using the card's ID.
		if (!IsSlowEquip)
		{
			yield return new RequestEquipCardAction(card.iD.value, false);
		}
	}

	public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
	{
		if (IsSlowEquip)
		{
			yield return new RequestEquipCardAction(cardID, false);
		}
	}

	public IEnumerable<IActionData>? OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		return null;
	}

	public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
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

	public virtual IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
	{
		yield break;
	}

	public IEnumerable<IActionData>? OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		return null;
	}

	/// <summary>
	/// Ethereal armor is destroyed with reason Other, whatever the removal reason.
	/// </summary>
	public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
	{
		if (card.isEthereal)
		{
			yield return new DestroyCardAction(card.iD.value,
				DestroyCardReason.Other,
				false, 
				true,
				false);
		}
		else
		{
			// Non-ethereal armor goes back to the draw pile, the same way the affliction base
			// does.
			yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
		}
	}

	public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		yield break;
	}

	public virtual IEnumerable<IActionData>? OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		return null;
	}

	public virtual IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
	{
		// This follows the same ethereal rule as removal from the board: the card is destroyed
		// with reason Other whatever the drop reason is. All other armor is simply dropped.
		if (card.isEthereal) return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, 
			false,
			true, 
			false);
		return new DropCardAction(card.iD.value);
	}

	public virtual IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		yield break;
	}

	public virtual IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		yield break;
	}

	public virtual bool IsAutoEquip() => false;

	public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
	{
	}

	public virtual IActionData OnDefend(int blockedDamage, IGameOrSimEntity hero, IGameOrSimEntity armor, IGameOrSimContext context)
	{
		// Lowers the armor's defense modifier by exactly the blocked amount. For example, blocking
		// 3 damage applies a modifier change of -3.
		return new ModifyDefenseValueModifierAction(armor.iD.value, -blockedDamage);
	}
	
	public virtual IEnumerable<IActionData> OnAfterDefend(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		// Uses at most zero rather than exactly zero, so a defense that has gone negative still
		// triggers the drop request, with reason Used.
		if (card.finalDefenseValue.value <= 0)
		{
			yield return new RequestDropCardAction(card.iD.value, RequestDropReason.Used);
		}
	}

	public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
	{
		yield break;
	}

	public virtual bool RequiresAttention(IGameOrSimEntity card) => false;
}
