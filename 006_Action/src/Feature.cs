using Entitas;

/// <summary>
/// Entitas Feature 基类，用于集中管理和分组 ECS 与业务逻辑系统。
/// </summary>
public class Feature : Systems
{
    /// <summary>
    /// Both constructors only run the Systems base constructor.
    /// </summary>
    public Feature(string name) { }

    public Feature() { }
}
