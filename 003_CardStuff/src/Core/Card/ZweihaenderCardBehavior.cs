/*
 * Defines a weapon whose resolved attack adds 9 plus three times the quality while no shield is
 * among the equipped armor. It builds on the base class's resolved value, so the attack type and
 * any base adjustments are kept. The base attack is 7 plus quality.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;
using Base.Card;

namespace Core.Card {
public class ZweihaenderCardBehavior : BasicWeaponCardBehavior {
	int Gain(int quality) { return 9 + quality*3; }

	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "[b]+{gain} Attack[/b] while no [b]Shield[/b] is equipped";
	}
	
	public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
		yield return ("gain", Gain(quality));
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Equip;
	}
	
	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 7 + card.card.data.QualityModifier;
	}

	public override (int, AttackType)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context) {
		// Outside the weapon pile and the board no resolved value is returned, so the bonus only
		// counts there.
		if (card.cardArea.Area != CardArea.HeroGearWeapon && card.cardArea.Area != CardArea.Board) return null;
		(int, AttackType)? result = base.TryGetResolvedAttackValueAndType(card, context);
		// A null from the base class passes straight through.
		if (result == null) return null;
		// A card counts as a shield if its behavior, regenerated from its data, derives from
		// BasicShieldCardBehavior. Other armor does not block the bonus.
		IEnumerable<IGameOrSimEntity> armorsInDeck = context._GetCardsWithCardArea(CardArea.HeroGearArmor)
			.Where(c => CardRepository.GenerateCardBehaviorFromData(c.card.data) is BasicShieldCardBehavior);
		if (armorsInDeck.Any()) return (result.Value.Item1, result.Value.Item2);
		// For example, with quality 1 and a base result of 8, the attack becomes 8 + 12 = 20.
		return (result.Value.Item1 + Gain(card.card.data.QualityModifier), result.Value.Item2);
	}
}
}
