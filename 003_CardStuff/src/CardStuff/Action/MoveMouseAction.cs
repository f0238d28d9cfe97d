/*
 * Glides the pointer to a target as a resumable action. Each call advances progress, warps the
 * mouse to an eased point, and passes progress plus the start point back as the continuation
 * payload until it finishes.
 */
using Action;
using Godot;

namespace CardStuff.Action
{
    public class MoveMouseAction : IActionData
    {
        private readonly Viewport viewport;
        private readonly Vector2 target;
        private readonly float ttl;

        public MoveMouseAction(Viewport viewport, Vector2 target, float ttl)
        {
            this.viewport = viewport;
            this.target = target;
            this.ttl = ttl;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            float t;
            Vector2 startPosition;
            // The first call has no payload, so the start point is captured from the current
            // pointer position.
            if (payload == null)
            {
                startPosition = viewport.GetMousePosition();
                t = 0;
            }
            else
            {
                (t, startPosition) = ((float t, Vector2 startPosition)) payload;
            }

            // A zero distance finishes at once, so no steps are spent when the pointer is already
            // on the target.
            if (startPosition.DistanceTo(target) <= 0)
            {
                t = 1;
            }
            else
            {
                var v = 1 / ttl;
                // Each call adds one sixtieth of 1/ttl. With ttl 0.5, progress grows about 0.033
                // per call and finishes after roughly 30 calls.
                t = t + (1f / 60) * v;
            }
            
            if (t >= 1)
            {
                viewport.WarpMouse(target);
                return ActionResultFinished.Simple;
            }

            var t2  = EasingFunction.EaseOutQuad(0, 1, t);
            var position = startPosition.LinearInterpolate(target, t2);
            viewport.WarpMouse(position);
            return new ActionResultContinue((t, startPosition));
        }
    }
}
