/*
 * Grows an infused sword's attack each time a scroll is cast. Prefilter lets through only
 * CastScrollPlaceholderAction. When such an action ends, OnEndAction requires the card to be in
 * the weapon pile, or flipped on the board. It then regenerates the card's behavior to read the
 * per-scroll amount and raises the attack of the stored card ID.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using Base.Card;
using Core.Action;

namespace Core.Card {

public class InfusedSwordActionInterceptor : IActionInterceptor {
	/// <summary>
	/// The card whose attack is raised; OnEndAction targets this ID rather than self's.
	/// </summary>
	public readonly EntityID cardID;

	public InfusedSwordActionInterceptor(EntityID cardID) {
		this.cardID = cardID;
	}

	public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
		return a is CastScrollPlaceholderAction;
	}

	public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
		if (!self.hasCardArea || (self.cardArea.Area != CardArea.HeroGearWeapon && (self.cardArea.Area != CardArea.Board || !self.isCardFlipped))) yield break;
		InfusedSwordCardBehavior behavior = CardRepository.GenerateCardBehaviorFromData(self.card.data) as InfusedSwordCardBehavior;
		yield return new IncreaseAttackAction(cardID, behavior.AttackPerScroll(self.card.data.QualityModifier), true);
	}
}
}
