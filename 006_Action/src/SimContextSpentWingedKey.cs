/*
 * Presents the SpentWingedKey flag as a context-level boolean that is true exactly when a flagged
 * entity exists.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity spentWingedKeyEntity => GetGroup(SimMatcher.SpentWingedKey).GetSingleEntity();

    public bool isSpentWingedKey {
        get { return spentWingedKeyEntity != null; }
        // Only a changed value acts: true creates a flagged entity, false destroys the holder.
        set {
            var entity = spentWingedKeyEntity;
            if (value != (entity != null)) {
                if (value) {
                    CreateEntity().isSpentWingedKey = true;
                } else {
                    entity.Destroy();
                }
            }
        }
    }
}
