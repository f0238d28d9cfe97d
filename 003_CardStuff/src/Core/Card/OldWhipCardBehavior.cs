/*
 * Defines a weapon with attack 1 that, on a hit, swaps the hero and the target on the board. It
 * then gives an enemy target one Sleep. Its reuse base is 3 plus quality, passed through the
 * difficulty adjustment.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using CardStuff.Utils;
using Base.Card;

namespace Core.Card {

public class OldWhipCardBehavior : BasicWeaponCardBehavior {
	protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) { return DifficultyUtils.GetStartingAutoEquipWeaponReuseModifier(3 + card.card.data.QualityModifier, context); }

	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "[b]Swap place[/b], apply [b]1 Sleep[/b]";
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.Sleep;
		yield return KeywordID.MultipleWeaponUses;
	}
	
	public override IEnumerable<CardTag> ProvidesTags() {
		yield return CardTag.Sleep;
	}
	
	public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType) {
		// Both moves run in parallel. Each uses the other's location as read when the action is
		// built, so the swap relies on the positions from before either move.
		yield return new ParallelAction(new MoveCardOnBoardAction(target.iD.value, hero.boardLocation.location, MoveReason.Swap), new MoveCardOnBoardAction(hero.iD.value, target.boardLocation.location, MoveReason.Swap));
		// The base class's hit effects come after the swap and before the sleep.
		foreach (IActionData effect in base.OnAttackHits(hero, weapon, target, context, attackType)) {
			yield return effect;
		}
		
		yield return new DelayAction(20);
		
		// The sleep needs the target to still have an ID and a board location and to be an enemy.
		// Other targets are swapped but not slept.
		if (target != null && target.hasID && target.hasBoardLocation && target.isEnemy) {
			yield return new TrySleepAction(target.iD.value, 1);
			yield return new DelayAction(10);
		}
	}
	
	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return 1;
	}
}
}
