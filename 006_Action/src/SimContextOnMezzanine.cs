/*
 * Represents the OnMezzanine flag as a context-level boolean backed by the presence of a single
 * flagged entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity onMezzanineEntity => GetGroup(SimMatcher.OnMezzanine).GetSingleEntity();

    public bool isOnMezzanine {
        get { return onMezzanineEntity != null; }
        // Setting the current value is a no-op; false destroys the whole holder entity.
        set {
            var entity = onMezzanineEntity;
            if (value != (entity != null)) {
                if (value) {
                    CreateEntity().isOnMezzanine = true;
                } else {
                    entity.Destroy();
                }
            }
        }
    }
}
