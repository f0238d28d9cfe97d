public sealed partial class InputEntity : Entitas.Entity, IDestroyableEntity, IDestroyedEntity {

    /// <summary>
    /// Destroyed carries no value: having the component means destroyed, lacking it means not
    /// destroyed.
    /// </summary>
    public bool isDestroyed {
        get { return HasComponent(InputComponentsLookup.Destroyed); }
        set {
            // Skips setting an unchanged state, so the component is never added twice or removed
            // when absent.
            if (value != isDestroyed) {
                var index = InputComponentsLookup.Destroyed;
                if (value) {
                    var componentPool = GetComponentPool(index);
                    // Prefers a pooled instance and falls back to the single static instance
                    // shared by all input entities.
                    var component = componentPool.Count > 0
                            ? componentPool.Pop()
                            : destroyedComponent;

                    AddComponent(index, component);
                } else {
                    RemoveComponent(index);
                }
            }
        }
    }

    static readonly DestroyedComponent destroyedComponent = new DestroyedComponent();
}
