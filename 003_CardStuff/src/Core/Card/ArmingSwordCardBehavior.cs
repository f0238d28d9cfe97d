/*
 * Sword with a base attack of 8 plus twice the quality modifier that reacts each time a monster
 * attacks. OnCreate attaches an Interceptor to the card entity. On each before-enemy-attack
 * placeholder action, the Interceptor checks the hero and where the card sits. If both pass, it
 * raises the card's sticky offset by 1 with sound and animation, which the description presents as
 * +1 Use.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;

namespace Core.Card
{
	public class ArmingSwordCardBehavior : BasicSwordCardBehavior, IActiveEffectCardBehavior
	{
		public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
		{
			return $"Monster attacks: gets +1 Use";
		}

		public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield return KeywordID.MultipleWeaponUses;
		}
		
		public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
		{
			// The interceptor is bound to this entity when the card is created, so each sword
			// instance reacts on its own.
			e.AddActionInterceptorSource(new[] { new Interceptor(e.iD.value) });
		}
		
		public class Interceptor : IActionInterceptor
		{
			public readonly EntityID cardID;
		
			public Interceptor(EntityID cardID)
			{
				this.cardID = cardID;
			}
			
			/// <summary>
			/// Limits the interceptor to the placeholder action that precedes an enemy attack.
			/// </summary>
			public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
			{
				return a is BeforeEnemyAttackPlaceholderAction;
			}
		
			public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
			{
				var hero = context.GameOrSimContext.HeroEntity;
				
				// Nothing happens when there is no hero or the hero is not on the board.
				if (hero == null || !hero.hasBoardLocation)
					yield break;
		
				// The card only reacts while it sits in the weapon pile, or on the board when it
				// is flipped; a missing ID or card area also skips it.
				if (!self.hasID || !self.hasCardArea || (self.cardArea.Area != CardArea.HeroGearWeapon && (self.cardArea.Area != CardArea.Board || !self.isCardFlipped)))
					yield break;
				
				yield return new ActivateCardAction(self.iD.value, true);
				yield return new TriggerSoundAction("heroUpgrade");
				yield return new TriggerAnimationAction(self.iD.value, "upgrade");
				// A permanent +1 for each qualifying monster attack, so repeated attacks keep
				// stacking.
				yield return new ModifyStickyOffsetAction(self.iD.value, 1);
				yield return new DelayAction(20);
				yield return new DeactivateCardAction(self.iD.value);
			}
		}
		
		public override int GetSimpleAttackValue(IGameOrSimEntity card)
		{
			// Quality 0 gives 8, and quality 2 gives 12.
			return 8 + card.card.data.QualityModifier * 2;
		}
	}
}
