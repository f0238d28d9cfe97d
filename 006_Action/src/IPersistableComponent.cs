/// <summary>
/// Empty marker interface with no members, so implementing it only tags a type.
/// </summary>
public interface IPersistableComponent { }
