/*
 * Defines a plain weapon with no description text, a fixed reuse base of 3 not adjusted by
 * difficulty, and attack 3 plus quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;

namespace Core.Card {

public class OldKnifeCardBehavior : BasicWeaponCardBehavior {
	protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) { return 3; }

	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "";
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.MultipleWeaponUses;
	}
	
	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 3 + card.card.data.QualityModifier;
	}
}
}
