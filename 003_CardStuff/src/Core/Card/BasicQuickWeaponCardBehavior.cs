using System.Collections.Generic;
using Action;
using CardStuff.Action;
using Core.Action;

namespace Core.Card
{
    /// <summary>
    /// Base for weapons that attack quickly: the attack makes the turn quick, so monsters don't act.
    /// </summary>
    public abstract class BasicQuickWeaponCardBehavior : BasicWeaponCardBehavior
    {
        public override bool IsQuickAttack => true;

        public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            foreach (var action in base.OnPreAttack(hero, weapon, target, context))
                yield return action;
            foreach (var action in QuickTurnActions(hero))
                yield return action;
        }

        /// <summary>
        /// The quick turn and its animation, for quick weapons with another base (the quick daggers).
        /// </summary>
        public static IEnumerable<IActionData> QuickTurnActions(IGameOrSimEntity hero)
        {
            yield return new SetQuickTurnAction(true);
            yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("quickAttack"));
        }
    }
}
