/*
 * Rapier with an attack of 5 plus quality. Its final attack is multiplied by six when exactly one
 * enemy card is on the board and the rapier is in the weapon pile or on the board.
 */
using Action;
using Base.Card;
using CardStuff.Card;

namespace Core.Card
{
	public class DuelingRapierCardBehavior : BasicWeaponCardBehavior
	{
		public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
		{
			return $"Has 6x Attack while exactly one Monster is in the room";
		}

		/// <summary>
		/// Receives the attack after other modifiers, so the multiplier scales them too.
		/// </summary>
		public override int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context, int attackValueWithModifiers)
		{
			// Outside the weapon pile and the board the multiplier never applies.
			if (card.cardArea.Area != CardArea.HeroGearWeapon && card.cardArea.Area != CardArea.Board)
				return attackValueWithModifiers;

			// An attack of 7 with one monster becomes 42, while zero or two monsters leave it at
			// 7.
			var isInRoomWithOnlyOneMonster = context._GetEnemyCardsOnBoard(false).Count == 1;

			if (isInRoomWithOnlyOneMonster)
			{
				return attackValueWithModifiers * 6;
			}

			return attackValueWithModifiers;
		}

		public override int GetSimpleAttackValue(IGameOrSimEntity card)
		{
			return 5 + card.card.data.QualityModifier;
		}
	}
}
