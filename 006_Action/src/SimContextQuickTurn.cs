/*
 * Models the QuickTurn flag as a context-wide boolean whose value is whether one flagged entity
 * exists.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity quickTurnEntity => GetGroup(SimMatcher.QuickTurn).GetSingleEntity();

    public bool isQuickTurn {
        get { return quickTurnEntity != null; }
        // True adds a flagged entity, false destroys the holder; an unchanged value leaves state
        // alone.
        set {
            var entity = quickTurnEntity;
            if (value != (entity != null)) {
                if (value) {
                    CreateEntity().isQuickTurn = true;
                } else {
                    entity.Destroy();
                }
            }
        }
    }
}
