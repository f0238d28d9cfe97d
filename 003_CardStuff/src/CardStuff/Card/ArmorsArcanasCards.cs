/*
 * Defines mage arcana armor cards: an abstract base that flags its subclasses as arcana, and a
 * robe card whose defense is derived from its quality.
 */
using Core;
using Core.Card;

namespace CardStuff.Card
{
    public abstract class BasicMageArcana : BasicArmorCardBehavior
    {
        public override bool IsArcana { get => true; }
    }

    public class ApprenticeRobeArmorCardBehavior : BasicMageArcana
    {
        public override int MaxUpgrade => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card)
        {
            // Defense is 2 plus the quality modifier, so a modifier of 1 gives 3.
            return 2 + card.card.data.QualityModifier;
        }
    }
}
