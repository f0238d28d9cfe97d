/*
 * Moves the mouse cursor to a position in the given viewport, then yields DelayAction(1) so the
 * action finishes only after that delay.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action {
    public class WarpMouseAction : SimpleAction {
        private readonly Viewport viewport;
        private readonly Vector2 position;

        public WarpMouseAction(Viewport viewport, Vector2 position) {
            this.viewport = viewport;
            this.position = position;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            this.viewport.WarpMouse(this.position);

            yield return new DelayAction(1);
        }
    }
}
