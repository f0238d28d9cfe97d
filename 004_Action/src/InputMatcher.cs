/// <summary>
/// Builds Entitas matchers over InputEntity. AllOf and AnyOf pass indices or other matchers
/// straight through, and each Input component gets one cached single-component matcher, created on
/// first read and reused afterwards.
/// </summary>
public sealed class InputMatcher {

    public static Entitas.IAllOfMatcher<InputEntity> AllOf(params int[] indices) {
        return Entitas.Matcher<InputEntity>.AllOf(indices);
    }

    public static Entitas.IAllOfMatcher<InputEntity> AllOf(params Entitas.IMatcher<InputEntity>[] matchers) {
        return Entitas.Matcher<InputEntity>.AllOf(matchers);
    }

    public static Entitas.IAnyOfMatcher<InputEntity> AnyOf(params int[] indices) {
        return Entitas.Matcher<InputEntity>.AnyOf(indices);
    }

    public static Entitas.IAnyOfMatcher<InputEntity> AnyOf(params Entitas.IMatcher<InputEntity>[] matchers) {
        return Entitas.Matcher<InputEntity>.AnyOf(matchers);
    }

    static Entitas.IMatcher<InputEntity> _matcherDestroyed;

    /// <summary>
    /// Built on the first read and kept in the static field, so later reads return the same matcher
    /// object. The index comes from InputComponentsLookup, so Destroyed here means slot 0, not the
    /// Game table's 43.
    /// </summary>
    public static Entitas.IMatcher<InputEntity> Destroyed {
        get {
            if (_matcherDestroyed == null) {
                var matcher = (Entitas.Matcher<InputEntity>)Entitas.Matcher<InputEntity>.AllOf(InputComponentsLookup.Destroyed);
                // Giving the matcher the name table lets it print component names instead of bare
                // indices, for example Destroyed rather than 0.
                matcher.componentNames = InputComponentsLookup.componentNames;
                _matcherDestroyed = matcher;
            }

            return _matcherDestroyed;
        }
    }

    static Entitas.IMatcher<InputEntity> _matcherID;

    public static Entitas.IMatcher<InputEntity> ID {
        get {
            if (_matcherID == null) {
                var matcher = (Entitas.Matcher<InputEntity>)Entitas.Matcher<InputEntity>.AllOf(InputComponentsLookup.ID);
                // Same pattern as Destroyed, using the Input-table index 1 for IDComponent.
                matcher.componentNames = InputComponentsLookup.componentNames;
                _matcherID = matcher;
            }

            return _matcherID;
        }
    }

    static Entitas.IMatcher<InputEntity> _matcherInputDestroyedListener;

    public static Entitas.IMatcher<InputEntity> InputDestroyedListener {
        get {
            if (_matcherInputDestroyedListener == null) {
                var matcher = (Entitas.Matcher<InputEntity>)Entitas.Matcher<InputEntity>.AllOf(InputComponentsLookup.InputDestroyedListener);
                // The listener matcher reads slot 2, the last of the three Input slots.
                matcher.componentNames = InputComponentsLookup.componentNames;
                _matcherInputDestroyedListener = matcher;
            }

            return _matcherInputDestroyedListener;
        }
    }
}
