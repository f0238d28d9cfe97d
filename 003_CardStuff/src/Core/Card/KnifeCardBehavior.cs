/*
 * Defines an auto-equip weapon that requests its own equip at the start of a room while it is in a
 * pile. No request is made on the mezzanine. Its reuse base starts from 3 adjusted by difficulty,
 * and its attack is 3 plus quality.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace Core.Card {

public class KnifeCardBehavior : BasicWeaponCardBehavior {
	protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) { return DifficultyUtils.GetStartingAutoEquipWeaponReuseModifier(3, context); }

	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "[b]Auto-Equip[/b]";
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.AutoEquip;
		yield return KeywordID.MultipleWeaponUses;
	}

	public override IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) {
		if (onMezzanine) {
			yield break;
		}
		// The false flag is passed unchanged, and the request names this card's own ID.
		yield return new RequestEquipCardAction(card.iD.value, false);
	}
	
	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 3 + card.card.data.QualityModifier;
	}

	public override bool IsAutoEquip() {
		return true;
	}
}
}
