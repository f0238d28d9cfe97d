/*
 * Adds a sound trigger to the game context's pending set, creating the set on first use and
 * rebuilding it with the new entry afterwards. In a simulation it does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Action;

namespace CardStuff.Action {
    public class TriggerSoundAction : IActionData {
        private readonly SoundTrigger st;

        public TriggerSoundAction(SoundTrigger st) {
            this.st = st;
        }

        public TriggerSoundAction(string name) {
            // The string form uses 1.0 as the second SoundTrigger value.
            this.st = new SoundTrigger(name, 1.0f);
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            if (context.GameOrSimContext is GameContext gc) {
                if (!gc.hasSoundTrigger) {
                    gc.SetSoundTrigger(new HashSet<SoundTrigger> {
                        this.st,
                    });
                } else {
                    // A trigger equal to one already pending collapses into a single entry.
                    gc.ReplaceSoundTrigger(gc.soundTrigger.triggers.Append(this.st).ToHashSet());
                }
            }

            return ActionResultFinished.Simple;
        }
    }
}
