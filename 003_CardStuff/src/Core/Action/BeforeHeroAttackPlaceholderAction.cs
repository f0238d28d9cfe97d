/*
 * Yields no actions when run. It only carries the attack target and an optional weapon ID in
 * public readonly fields, and the weapon ID is null when none is given.
 */
using System;
using System.Collections.Generic;
using Action;

namespace Core.Action
{
    public class BeforeHeroAttackPlaceholderAction : SimpleAction
    {
        public readonly EntityID targetID;
        public readonly EntityID? weaponID;

        public BeforeHeroAttackPlaceholderAction(EntityID targetID, EntityID? weaponID = null)
        {
            this.targetID = targetID;
            this.weaponID = weaponID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
