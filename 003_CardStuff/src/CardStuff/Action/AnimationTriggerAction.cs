/*
 * Queues named animation triggers on game entities. TriggerAnimationAction looks up its target by
 * ID when run and passes the trigger to AppendAnimationTrigger, which keeps a set of pending
 * triggers on that entity. In a simulation context nothing is queued.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Godot;

namespace CardStuff.Action {
    public class TriggerAnimationAction : IActionData {
        private readonly EntityID targetID;
        private readonly AnimationTrigger trigger;

        public TriggerAnimationAction(EntityID targetID, string trigger) : this(targetID, new AnimationTrigger(trigger)) {
        }

        public TriggerAnimationAction(EntityID targetID, AnimationTrigger trigger) {
            this.targetID = targetID;
            this.trigger = trigger;
        }

        public static TriggerAnimationAction CreateGenericFloating(EntityID targetID, string floatingText) {
            return new TriggerAnimationAction(targetID, new AnimationTrigger("genericFloating", new Dictionary<string, object> {
                {"text", floatingText}
            }));
        }

        /// <summary>
        /// Finishes at once in every case; an ID that resolves to no entity is skipped.
        /// </summary>
        public IActionResult Act(ActionExecutionContext context, object payload) {
            if (context.GameOrSimContext is GameContext gc) {
                GameEntity target = gc.GetEntityWithID(this.targetID);

                if (target != null) {
                    target.AppendAnimationTrigger(this.trigger);
                }
            }

            return ActionResultFinished.Simple;
        }
    }

    public static class GameEntityExtensions {
        public static void AppendAnimationTrigger(this GameEntity e, AnimationTrigger t) {
            // The first trigger on an entity creates the component with a one-entry set.
            if (!e.hasAnimationTrigger) {
                e.AddAnimationTrigger(new HashSet<AnimationTrigger> {
                    t,
                });
                return;
            }

            // Builds a new set with t added and replaces the component, so a trigger equal to one
            // already pending is kept only once.
            e.ReplaceAnimationTrigger(e.animationTrigger.triggers.Append(t).ToHashSet());
        }
    }
}
