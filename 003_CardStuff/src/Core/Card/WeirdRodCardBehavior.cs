/*
 * Defines an auto-equip, quick-attack weapon whose attack is just its quality. It requests its own
 * equip at room start unless on the mezzanine. Before each attack it yields the base pre-attack
 * effects first, then sets the quick turn and plays the hero's "quickAttack" animation.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Base.Card;
using Core.Action;

namespace Core.Card {

public class WeirdRodCardBehavior : BasicWeaponCardBehavior {
	/// <summary>
	/// The quick-attack flag comes from this property override rather than from a quick-weapon base
	/// class.
	/// </summary>
	public override bool IsQuickAttack => true;

    public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
    	return "[b]Auto-Equip[/b]\n[b]Quick Attack[/b]";
    }
    
    public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
        yield return KeywordID.QuickAttack;
        yield return KeywordID.AutoEquip;
    }

	public override IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) {
		if (onMezzanine) {
			yield break;
		}
		yield return new RequestEquipCardAction(card.iD.value, false);
	}
    
    public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context) {
		foreach (IActionData effect in base.OnPreAttack(hero, weapon, target, context)) {
			yield return effect;
		}
		yield return new SetQuickTurnAction(true);
		yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("quickAttack"));
    }
    
    public override int GetSimpleAttackValue(IGameOrSimEntity card) {
        // Quality 0 gives an attack of 0.
        return card.card.data.QualityModifier;
    }
    
    public override bool IsAutoEquip() {
	    return true;
    }
}
}
