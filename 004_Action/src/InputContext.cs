/// <summary>
/// Builds the Input context from InputComponentsLookup: 3 component slots, entity numbering
/// starting at 0, SafeAERC reference counting and a new InputEntity for each creation.
/// </summary>
public sealed class InputContext : Entitas.Context<InputEntity> {

    public InputContext()
        : base(
            InputComponentsLookup.TotalComponents,
            0,
            new Entitas.ContextInfo(
                "Input",
                InputComponentsLookup.componentNames,
                InputComponentsLookup.componentTypes
            ),
            (entity) => new Entitas.SafeAERC(entity),
            () => new InputEntity()
        ) {
    }
}
