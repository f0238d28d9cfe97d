/*
 * Two execute systems turn game flags into callbacks. MoveToNextFloorSystem runs its callback
 * whenever the MoveToNextFloor flag is set and then clears the flag, so it fires once each time
 * the flag is set. RunLostSystem calls its callback the first time RunLost is seen. After that,
 * its own called field stops any further calls for the life of the system, because the flag itself
 * is never cleared.
 */
using System;
using Entitas;

namespace Core.System
{
    public class MoveToNextFloorSystem : IExecuteSystem
    {
        private readonly Contexts contexts;
        private readonly global::System.Action moveToNextFloorF;

        public MoveToNextFloorSystem(Contexts contexts, global::System.Action moveToNextFloorF)
        {
            this.contexts = contexts;
            this.moveToNextFloorF = moveToNextFloorF;
        }

        public void Execute()
        {
            if (!contexts.game.isMoveToNextFloor) return;

            moveToNextFloorF();
            // The flag is cleared after the callback, so a callback that throws leaves it set and
            // is run again on the next Execute.
            contexts.game.isMoveToNextFloor = false;
        }
    }

    public class RunLostSystem : IExecuteSystem
    {
        private readonly Contexts contexts;
        private readonly global::System.Action runLostF;
        private bool called;

        public RunLostSystem(Contexts contexts, global::System.Action runLostF)
        {
            this.contexts = contexts;
            this.runLostF = runLostF;
        }

        public void Execute()
        {
            if (!contexts.game.isRunLost || called) return;

            runLostF();
            // Marked only after a successful call, so a callback that throws is tried again.
            called = true;
        }
    }
}
