/*
 * Advances the game's IngameTick at 60 ticks per real second, scaled by a speed factor that grows
 * with the length of the UI action queue. Each Execute eases the factor toward its target, turns
 * the elapsed milliseconds into fractional ticks, adds them up and stores the rounded total.
 */
using CardStuff.Action;
using Entitas;
using Godot;

namespace CardStuff.System
{
    public class IngameTickSystem : IExecuteSystem
    {
        private readonly GameContext context;
        private double hpTicks = 0;
        private long prevTicks = 0;
        private long finalTicks = 0;

        // Speed-up whole game when there are lots queued actions
        // e.g. de-compressing all the queued cards into a dungeonDeck card all at once
        private float currentSpeedFactor;

        public IngameTickSystem(GameContext context)
        {
            this.context = context;

            currentSpeedFactor = 1;
        }

        public void Execute()
        {
            // A queue of length 1 gives 2^0.9, about 1.87; length 3 gives 4^0.9, about 3.48, which
            // is clamped to 3.
            var targetSpeedFactor = context.hasUIActionQueue
                ? Mathf.Clamp(Mathf.Pow(context.uIActionQueue.queue.Length + 1, 0.9f), 1f, 3f)
                : 1f;

            // The factor rises by half the gap per Execute, falls by a tenth, and snaps to the
            // target once within 0.05.
            var d = targetSpeedFactor - currentSpeedFactor;
            if (Mathf.Abs(d) < 0.05f)
            {
                currentSpeedFactor = targetSpeedFactor;
            }
            else if (d > 0)
            {
                currentSpeedFactor += d / 2;
            }
            else
            {
                currentSpeedFactor += d / 10;
            }

            var nextTicks = (long) Time.GetTicksMsec();
            // The first call only sets the baseline, so its delta is 0.
            if (prevTicks == 0)
            {
                prevTicks = (long) nextTicks;
                finalTicks = 0;
            }

            var delta = nextTicks - prevTicks;
            var deltaLerp = delta * 60f / 1000f * currentSpeedFactor;
            hpTicks += deltaLerp;

            finalTicks = (long) global::System.Math.Round(hpTicks);
            context.ReplaceIngameTick(finalTicks);

            prevTicks = (long) nextTicks;
        }
    }
}
