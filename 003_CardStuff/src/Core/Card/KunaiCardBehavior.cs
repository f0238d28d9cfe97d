/*
 * Defines a quick-attack weapon whose attack is shown as X. The value is resolved as the final
 * attack of the next weapon above it in the equipped stack, plus a bonus of twice the quality plus
 * one.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Card;
using Base.Card;

namespace Core.Card {
public class KunaiCardBehavior : BasicQuickWeaponCardBehavior {
	public override string GetTextualAttackValue(IGameOrSimEntity card) {
		return "X";
	}
	
	public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
		return "[b]Quick Attack[/b]\n[b]X[/b]: Attack of next\nWeapon in stack + {addedAttack}";
	}
	
	public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
		yield return ("addedAttack", AddedAttack(quality));
	}
	
	public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) {
		yield return KeywordID.QuickAttack;
	}
	
	public override (int, AttackType)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context) {
		// No resolved value exists unless the card is in the weapon pile and has a pile index.
		if (card.cardArea.Area != CardArea.HeroGearWeapon || !card.hasCardInPileIndex) return null;
		int pileIndex = card.cardInPileIndex.index;
		HashSet<IGameOrSimEntity> cardsInStack = context._GetCardsWithCardArea(CardArea.HeroGearWeapon);
		IGameOrSimEntity nextCard = null;
		foreach (IGameOrSimEntity c in cardsInStack) {
			// Picks the card with the smallest index above this one's, and the kunai itself is
			// never picked. For example, with the kunai at index 0 and others at 2 and 5, index 2
			// wins.
			if (c.cardInPileIndex.index > pileIndex && (nextCard == null || nextCard.cardInPileIndex.index > c.cardInPileIndex.index)) {
				nextCard = c;
			}
		}
		// With no higher weapon only the bonus counts; quality 1 gives 3, or 10 with a next weapon
		// at 7. The type is always close range.
		return ((nextCard != null ? nextCard.finalAttackValue.value : 0) + this.GetSimpleAttackValue(card), AttackType.CloseRange);
	}

	
	int AddedAttack(int quality) {
		return quality*2 + 1;
	}
	
	public override int GetSimpleAttackValue(IGameOrSimEntity card) {
		return AddedAttack(card.card.data.QualityModifier);
	}
}
}
