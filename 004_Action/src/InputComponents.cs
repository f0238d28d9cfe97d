/// <summary>
/// Index table for the Input context: three components numbered 0 to 2, with names and types listed
/// in the same order. DestroyedComponent and IDComponent sit at different positions here than in
/// the Game table.
/// </summary>
public sealed class InputAttribute : Entitas.CodeGeneration.Attributes.ContextAttribute {
    public InputAttribute() : base("Input") {
    }
}

public static class InputComponentsLookup {

    public const int Destroyed = 0;
    public const int ID = 1;
    public const int InputDestroyedListener = 2;

    public const int TotalComponents = 3;

    public static readonly string[] componentNames = {
        "Destroyed",
        "ID",
        "InputDestroyedListener"
    };

    public static readonly System.Type[] componentTypes = {
        typeof(DestroyedComponent),
        typeof(IDComponent),
        typeof(InputDestroyedListenerComponent)
    };
}
