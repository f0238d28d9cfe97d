/*
 * Attaches an animation trigger to one entity found by its ID, and offers a shortcut that builds a
 * floating-text trigger.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core;
using Godot;

namespace CardStuff.Action
{
    public class TriggerAnimationAction : IActionData
    {
        private readonly EntityID targetID;
        private readonly AnimationTrigger trigger;

        public TriggerAnimationAction(EntityID targetID, AnimationTrigger trigger)
        {
            this.targetID = targetID;
            this.trigger = trigger;
        }

        /// <summary>
        /// Builds a trigger named genericFloating whose parameter dictionary carries the given text
        /// under the key text.
        /// </summary>
        public static TriggerAnimationAction CreateGenericFloating(EntityID targetID, string floatingText)
        {
            return new TriggerAnimationAction(targetID, 
                new AnimationTrigger("genericFloating", new Dictionary<string, object>{{"text", floatingText}}));
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var e = gc.GetEntityWithID(targetID);
                // If the lookup returns null, or the context is not a GameContext, nothing is
                // appended, yet the action still reports finished.
                e?.AppendAnimationTrigger(trigger);
            }

            return ActionResultFinished.Simple;
        }
    }
}
