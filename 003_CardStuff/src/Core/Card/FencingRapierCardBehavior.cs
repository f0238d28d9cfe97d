/*
 * Defines a weapon card that, before each attack, disarms the target by 2 plus quality. It then
 * triples its own attack if the target's attack is zero or less. The base attack is 8 plus twice
 * the quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;

namespace Core.Card {

public class FencingRapierCardBehavior : BasicWeaponCardBehavior {
	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "Apply {disarm} Attack, 3x Attack if target's Attack is 0 or less";
	}
	
	public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
		// The placeholder is negated so the text shows a reduction; quality 1 shows -3.
		yield return ("disarm", -Disarm(quality));
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Equip;
	}
	
	public override IEnumerable<CardTag> ProvidesTags() {
		yield return CardTag.Disarm;
	}
	
	public override IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context) {
		yield return new DisarmAction(target.iD.value, Disarm(weapon.card.data.QualityModifier));
		yield return new DelayAction(30);
		
		// The check follows the yielded disarm and delay. The guards skip a target that is null,
		// destroyed, or lacking an ID or final attack value.
		if (target != null && !target.isDestroyed && target.hasID && target.hasFinalAttackValue && target.finalAttackValue.value <= 0) {
			int originalAttackValue = weapon.finalAttackValue.value;
			// Adding twice the weapon's current final attack gives three times the original,
			// matching the "3x" text; 10 becomes 30.
			yield return new IncreaseAttackAction(weapon.iD.value, originalAttackValue*2, true);
			yield return new DelayAction(30);
		}
	}
	
	int Disarm(int quality) { return 2 + quality;	}

	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 8 + card.card.data.QualityModifier*2;
	}
}
}
