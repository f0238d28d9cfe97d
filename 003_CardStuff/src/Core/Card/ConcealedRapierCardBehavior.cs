/*
 * Defines a weapon card whose attack is multiplied by five while the hero has stealth. The
 * multiplier applies after the other attack modifiers, and only while the card is in the hero's
 * weapon pile or on the board. Elsewhere, or when there is no hero entity, the value passes
 * through unchanged. The base attack is 4 plus quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Base.Card;

namespace Core.Card {

public class ConcealedRapierCardBehavior : BasicWeaponCardBehavior {
	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "5x Attack while Hero has [b]Stealth[/b]";
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Equip;
		yield return KeywordID.Stealth;
	}
	
	public override IEnumerable<CardTag> RequiresTags() {
		yield return CardTag.Stealth;
	}
	
	public override int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context, int attackValueWithModifiers) {
		if (card.cardArea.Area != CardArea.HeroGearWeapon && card.cardArea.Area != CardArea.Board) return attackValueWithModifiers;
		// For example, a modified attack of 6 becomes 30 while stealth is present.
		if (context.HeroEntity != null && context.HeroEntity.hasStealth) return attackValueWithModifiers*5;
		return attackValueWithModifiers;
	}

	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 4 + card.card.data.QualityModifier;
	}
}
}
