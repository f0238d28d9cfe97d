/*
 * Base for shuriken weapons: ranged, not quick, with a shuriken projectile and tag, and an attack
 * of 4 plus quality. After a hit, each ShurikenApplyPoisonBuff activates its source card and
 * poisons the target if the target is still on the board. It then runs the poison trigger as many
 * times as the buff's TriggerTimes and deactivates the source.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Base.Board;

namespace Core.Card
{
	public abstract class BasicShurikenCardBehavior : BasicWeaponCardBehavior
	{
		public override Base.Card.AttackType GetSimpleAttackType()
		{
			return Base.Card.AttackType.Ranged;
		}
		
		public override ProjectileType GetProjectileType()
		{
			return ProjectileType.Shuriken;
		}

		public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
		{
			return "[b]Ranged[/b]";
		}

		public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield return KeywordID.Ranged;
		}
		
		public override IEnumerable<CardTag> ProvidesTags()
		{
			yield return CardTag.Shuriken;
		}

		public override bool IsQuickAttack => false;


		public override IEnumerable<IActionData> OnPostAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, Base.Card.AttackType attackType, BoardLocation? lastKnownTargetBoardLocation)
		{
			// With no buff the method yields nothing, so not even the leading delay runs.
			var hasBuff = context.FilterBuffs<ShurikenApplyPoisonBuff>().Any();

			if (!hasBuff)
				yield break;

			yield return new DelayAction(30);
			
			foreach (var buff in context.FilterBuffs<ShurikenApplyPoisonBuff>())
			{
				var source = buff.Source;

				yield return new ActivateCardAction(source, true);

				// The hit may have destroyed or removed the target, or it may be null. Then
				// poisoning is skipped, but the trigger repeats below still run.
				if (target != null && !target.isDestroyed && target.hasBoardLocation)
				{
					// The animation plays on the board-location entity under the target, not on
					// the target itself.
					var bl = context._GetBoardLocationEntity(target.boardLocation.location);
					
					yield return new SequenceAction
					(
						new TriggerAnimationAction(bl.iD.value, "poison"),
						new TriggerSoundAction("poison"),
						new ApplyPoisonAction(target.iD.value, buff.Duration),
						new DelayAction(30)
					); 
				}

				// For example, TriggerTimes 2 runs TryToTriggerPoisonAction twice for this buff.
				yield return new RepeatTimesAction(buff.TriggerTimes, new TryToTriggerPoisonAction());

				yield return new DelayAction(30);

				yield return new DeactivateCardAction(source);
			}
		}
		
		public override int GetSimpleAttackValue(IGameOrSimEntity card)
		{
			// Quality 1 gives 5.
			return 4 + card.card.data.QualityModifier;
		}
	}
}
