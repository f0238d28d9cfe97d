/*
 * Defines a weapon card that multiplies its attack by four, after the other modifiers, when it is
 * the only card in the hero's weapon pile. The base attack is 4 plus quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using Base.Card;

namespace Core.Card {

public class CunningRapierCardBehavior : BasicWeaponCardBehavior {
	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "4x Attack while\nno other Weapon equipped";
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Equip;
	}
	
	public override int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context, int attackValueWithModifiers) {
		if (card.cardArea.Area != CardArea.HeroGearWeapon) return attackValueWithModifiers;
		// The count includes this card, so a count above one means another weapon is equipped.
		// With exactly one, a modified attack of 5 becomes 20.
		if (context._GetCardsWithCardArea(CardArea.HeroGearWeapon).Count > 1) return attackValueWithModifiers;
		return attackValueWithModifiers*4;
	}

	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 4 + card.card.data.QualityModifier;
	}
}
}
