/// <summary>
/// Wraps one destroyed-event system in a Feature so it runs as a unit.
/// </summary>
public sealed class InputEventSystems : Feature {

    public InputEventSystems(Contexts contexts) {
        Add(new global::InputDestroyedEventSystem(contexts));
    }
}
