using System.Collections.Generic;
using Action;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Sword that is upgraded for good, in the run deck too, each time it defeats a monster. Its
    /// level may pass 9, which CardDataID's parser allows for this card alone.
    /// </summary>
    public class HolyBladeCardBehavior : BasicSwordCardBehavior
    {
        public override int MaxUpgrade => 99;

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Permanently [b]upgraded[/b] when it defeats a Monster";
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            var isMonster = target.isEnemy;
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            if (!isMonster || !(target.isDestroyed || target.hasHealth && target.health.value <= 0)) yield break;
            var old = weapon.card.data;
            if (old.QualityModifier >= MaxUpgrade) yield break;
            yield return new UpgradeCardAction(weapon.iD.value, 1);
            yield return new PermanentlyRemoveCardFromDeckAction(old);
            yield return new PermanentlyAddCardToDeckAction(new CardDataID(old.BaseID, old.QualityModifier + 1, old.Modifiers));
        }
    }
}
