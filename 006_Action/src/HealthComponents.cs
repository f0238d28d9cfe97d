/*
 * Game components for current and maximum health plus dead and invulnerable markers; three of them
 * also implement empty Meta-tagged interfaces.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Meta]
public interface IHealth { }

[Meta]
public interface IMaxHealth { }

[Meta]
public interface IInvulnerable { }

[Game]
public class HealthComponent : IComponent, IHealth
{
    public int Health;
}

[Game]
public class MaxHealthComponent : IComponent, IMaxHealth
{
    public int Health;
}

[Game]
public class DeadEntityComponent : IComponent
{

}

[Game]
public class InvulnerableComponent : IComponent, IInvulnerable
{

}
