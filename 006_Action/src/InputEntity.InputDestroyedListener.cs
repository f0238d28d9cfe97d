public sealed partial class InputEntity {

    public InputDestroyedListenerComponent inputDestroyedListener { get { return (InputDestroyedListenerComponent)GetComponent(InputComponentsLookup.InputDestroyedListener); } }
    public bool hasInputDestroyedListener { get { return HasComponent(InputComponentsLookup.InputDestroyedListener); } }

    /// <summary>
    /// The list is stored by reference, so later changes made to it by the caller show up in the
    /// component.
    /// </summary>
    public void AddInputDestroyedListener(System.Collections.Generic.List<IInputDestroyedListener> newValue) {
        var index = InputComponentsLookup.InputDestroyedListener;
        var component = (InputDestroyedListenerComponent)CreateComponent(index, typeof(InputDestroyedListenerComponent));
        component.value = newValue;
        AddComponent(index, component);
    }

    /// <summary>
    /// The overload taking a single listener mutates this list in place and then calls this method
    /// with that same list instance.
    /// </summary>
    public void ReplaceInputDestroyedListener(System.Collections.Generic.List<IInputDestroyedListener> newValue) {
        var index = InputComponentsLookup.InputDestroyedListener;
        var component = (InputDestroyedListenerComponent)CreateComponent(index, typeof(InputDestroyedListenerComponent));
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    /// <summary>
    /// Drops the whole listener list at once; removing one listener is handled by the overload
    /// taking a listener.
    /// </summary>
    public void RemoveInputDestroyedListener() {
        RemoveComponent(InputComponentsLookup.InputDestroyedListener);
    }
}
