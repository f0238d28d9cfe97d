/*
 * Master shuriken: ranged, with an attack of 6 plus quality, and it requires the Shuriken tag. On
 * equip it walks the weapon pile in pile-index order. Each card whose behavior is a
 * ShurikenCardBehavior is cloned as a master shuriken of the same quality, and the original is
 * marked destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Card
{
	public class MasterShurikenCardBehavior : BasicShurikenCardBehavior, IIsComplexCard
	{
		public override Base.Card.AttackType GetSimpleAttackType()
		{
			return Base.Card.AttackType.Ranged;
		}
		
		public override int GetSimpleAttackValue(IGameOrSimEntity card)
		{
			return 6 + card.card.data.QualityModifier;
		}

		public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
		{
			return "[b]Ranged[/b], [b]equip[/b]: all [b]equipped[/b] [b]Shuriken[/b] become [b]Master Shuriken[/b]";
		}

		public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield return KeywordID.Equip;
			yield return KeywordID.Ranged;
		}

		public override IEnumerable<CardTag> RequiresTags()
		{
			yield return CardTag.Shuriken;
		}

		public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			// Cards without a pile index sort as index 0, together with the first card in the
			// pile.
			var cardsToChange = context._GetCardsWithCardArea(CardArea.HeroGearWeapon).OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0).ToList();
			
			foreach (var c in cardsToChange)
			{
				// The behavior is rebuilt from the card data to decide whether the card is a
				// shuriken.
				var behavior = CardRepository.GenerateCardBehaviorFromData(c.card.data);

				if (behavior is ShurikenCardBehavior)
				{
					var newCard = context.MyCloneEntity(c);

					// The clone receives the masterShuriken card data with the old card's quality
					// modifier.
					newCard.ReplaceCard(new CardDataID("masterShuriken", c.card.data.QualityModifier));
					c.isDestroyed = true;

					// Sound, animation and a short delay play once for each converted card.
					yield return new TriggerSoundAction("heroUpgrade");
					yield return new TriggerAnimationAction(newCard.iD.value, "upgrade");
					yield return new DelayAction(10);
				}
			}
		}
	}
}
