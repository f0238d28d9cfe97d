public partial class InputEntity {

    public void AddInputDestroyedListener(IInputDestroyedListener value) {
        // The first listener creates the list; later ones are appended to the existing list, and a
        // listener added twice appears twice.
        var listeners = hasInputDestroyedListener
            ? inputDestroyedListener.value
            : new System.Collections.Generic.List<IInputDestroyedListener>();
        listeners.Add(value);
        ReplaceInputDestroyedListener(listeners);
    }

    /// <summary>
    /// Assumes the component is present; List.Remove drops only the first matching entry, and with
    /// the flag false an emptied list stays attached.
    /// </summary>
    public void RemoveInputDestroyedListener(IInputDestroyedListener value, bool removeComponentWhenEmpty = true) {
        var listeners = inputDestroyedListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveInputDestroyedListener();
        } else {
            ReplaceInputDestroyedListener(listeners);
        }
    }
}
