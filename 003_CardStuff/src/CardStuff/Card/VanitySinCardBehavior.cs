/*
 * A sin whose pickup yields only a fixed 2-point Sin hurt to the hero. Unlike
 * RashnessCardBehavior, it yields no board-removal actions of its own.
 */
using System.Collections.Generic;
using Action;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// Sin that hurts the hero when it is atoned.
    /// </summary>
    public class VanitySinCardBehavior : BasicSinCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Take [b]2 damage[/b]";
        }

        protected override IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new HurtTargetAction(hero.iD.value, 2, HurtSource.Sin);
        }
    }
}
