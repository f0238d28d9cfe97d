/*
 * Two armor behaviors override the base defense value: one scales with card quality, one is fixed.
 */
namespace Core.Card {
	public class BodyArmorCardBehavior : BasicArmorCardBehavior {
		protected override int GetSimpleDefenseValue(IGameOrSimEntity card) {
			// Each quality step adds 3, so modifier 2 gives 12.
			return 6 + card.card.data.QualityModifier * 3;
		}
	}

	public class WornBreastplateCardBehavior : BasicArmorCardBehavior {
		protected override int GetSimpleDefenseValue(IGameOrSimEntity card) {
			return 5;
		}

	    /// <summary>
	    /// Upgrades are capped at zero.
	    /// </summary>
	    public override int MaxUpgrade => 0;
	}
}
