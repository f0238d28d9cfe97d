/*
 * Hands loot and backtrack-punishment handling to other systems through short-lived marker
 * entities. Each action creates a bare entity with a marker and waits until something else clears
 * that marker. It then flags the entity destroyed. Both actions work in game and simulation
 * contexts.
 */
using System;
using System.Collections.Generic;
using Action;

namespace CardStuff.Action {
    public class FindLootAction : SimpleAction {
        private readonly bool isTrinket;
        private readonly int seedOffset;
        private readonly bool canContainSealOfFate;

        public FindLootAction(bool isTrinket, int seedOffset, bool canContainSealOfFate) {
            this.isTrinket = isTrinket;
            this.seedOffset = seedOffset;
            this.canContainSealOfFate = canContainSealOfFate;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity e = context.GameOrSimContext._CreateEntity();
            e.AddLootDrop(this.isTrinket, this.seedOffset, this.canContainSealOfFate);

            // The action stays here until the LootDrop component is removed; only then is the
            // entity flagged destroyed.
            yield return new DelayUntilAction(() => !e.hasLootDrop);
            e.isDestroyed = true;
        }
    }

    public class FindPunishmentAction : SimpleAction {

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity e = context.GameOrSimContext._CreateEntity();
            e.isBacktrackPunishment = true;

            yield return new DelayUntilAction(() => !e.isBacktrackPunishment);
            e.isDestroyed = true;
        }
    }
}
