/*
 * Keeps one ProjectileNode per entity with a Projectile component, linking when the component is
 * added and reacting when the entity is marked destroyed. InnerFilter accepts everything, so any
 * filtered entity that is not destroyed is linked immediately.
 */
using Entitas;
using System;

namespace CardStuff.System
{
    public class LinkingProjectileSystem : LinkingSystem<ProjectileNode>
    {
        public LinkingProjectileSystem(Contexts contexts, Func<GameEntity, ProjectileNode> createNodeF)
            : base(contexts, createNodeF, DefaultDestroy, false, false) { }

        protected override bool Filter(GameEntity entity)
        {
            return entity.hasProjectile;
        }

        protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        {
            return context.CreateCollector(
                GameMatcher.Projectile.Added(),
                GameMatcher.Destroyed.Added());
        }

        protected override bool InnerFilter(GameEntity e)
        {
            return true;
        }
    }
}
