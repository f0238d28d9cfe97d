/*
 * Removes a component by index only when present, since Entitas throws when removing a component
 * the entity lacks.
 */
using Entitas;

namespace Component
{
    public static class EntitasUtils
    {
        public static void RemoveComponentIfExists(IEntity entity, int index)
        {
            if (entity.HasComponent(index))
                entity.RemoveComponent(index);
        }
    }
}
