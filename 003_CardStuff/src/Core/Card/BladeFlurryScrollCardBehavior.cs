/*
 * Scales scroll damage to every monster by the number of weapon pairs in the hero's weapon gear,
 * fizzling when there is no pair.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Core.Action;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Casting hurts each monster once for every two equipped Weapons.
    /// </summary>
    public class BladeFlurryScrollCardBehavior : BasicScrollCardBehavior
    {
        public int Damage(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damage} damage[/b] to each Monster for every 2 equipped Weapons";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Weapon;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Only Weapon-type cards in the weapon gear count, and integer division drops an odd
            // one: 3 weapons give 1, 1 weapon gives 0.
            var times = context._GetCardsWithCardArea(CardArea.HeroGearWeapon).Count(c => c.GetCardType() == CardType.Weapon) / 2;
            if (times == 0)
            {
                yield return new FizzleAction(hero.iD.value);
                yield break;
            }
            // ToList snapshots the monsters before any hurt action is yielded.
            foreach (var monster in context._GetEnemyCardsOnBoard(true).ToList())
            {
                // One hit per monster carries the whole amount, e.g. quality 1 with 4 weapons
                // gives 4 x 2 = 8.
                yield return new HurtTargetAction(monster.iD.value, Damage(card.card.data.QualityModifier) * times, HurtSource.Scroll);
            }
        }
    }
}
