/*
 * Read-write bool flag that marks an entity as the hero.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IHeroEntity{
	bool isHero { get; set; }
}
