/// <summary>
/// Buff contract exposing the EntityID of its source.
/// </summary>
public interface IBuff
{
    EntityID Source { get; }
}
