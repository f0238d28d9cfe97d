/*
 * Entitas Systems subclass whose two constructors do nothing beyond the base.
 */
using Entitas;

public class Feature : Systems
{
public Feature(string name)
{
}
public Feature()
{
}
}
