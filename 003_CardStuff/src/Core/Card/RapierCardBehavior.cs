/*
 * Defines a weapon whose resolved attack adds 6 plus three times the quality while no armor is
 * equipped. It only does so when the card is on the board or in the weapon pile. The base attack
 * is 6 plus quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Base.Card;

namespace Core.Card {

public class RapierCardBehavior : BasicWeaponCardBehavior {
	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "+{attackIncrease} Attack while no Armor is equipped";
	}
	
	public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
		yield return ("attackIncrease", AttackIncrease(quality));
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Equip;
	}
    
    int AttackIncrease(int quality) {
		return 6 + quality*3;
	}

	public override (int, AttackType)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context) {
		// With no area, or outside those two areas, the plain base value is returned rather than
		// null, so the bonus never shows there.
		if (!card.hasCardArea || (card.cardArea.Area != CardArea.Board && card.cardArea.Area != CardArea.HeroGearWeapon)) return (GetSimpleAttackValue(card), AttackType.CloseRange);
		// Any armor at all blocks the bonus. For example, quality 1 gives 7 + 9 = 16 with no
		// armor, and 7 with armor.
		if (context._GetCardsWithCardArea(CardArea.HeroGearArmor).Empty()) return (GetSimpleAttackValue(card) + AttackIncrease(card.card.data.QualityModifier), AttackType.CloseRange);
		return (GetSimpleAttackValue(card), AttackType.CloseRange);
	}

	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 6 + card.card.data.QualityModifier;
	}
}
}
