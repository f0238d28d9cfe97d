/*
 * Exposes the Hero flag as a context-wide boolean backed by a single flagged entity.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity heroEntity => GetGroup(SimMatcher.Hero).GetSingleEntity();

    public bool isHero {
        get { return heroEntity != null; }
        // Acts only on a change: true creates a flagged entity, false destroys the holder.
        set {
            var entity = heroEntity;
            if (value != (entity != null)) {
                if (value) {
                    CreateEntity().isHero = true;
                } else {
                    entity.Destroy();
                }
            }
        }
    }
}
