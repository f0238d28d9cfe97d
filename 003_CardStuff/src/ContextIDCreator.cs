/*
 * Gives each entity created in one context the next consecutive EntityID. Setup restarts the
 * counter at 1 and subscribes to the creation event. Deactivate pauses numbering and Activate
 * resumes it. The state is static, so each generic pairing of entity and context types keeps its
 * own counter.
 */
using Entitas;
using System.Linq;

public static class ContextIDCreator<E, C> where E: class, IEntity, IIDEntity where C : Context<E>
{
        private static bool _isActive = true;

        private static C _context;
        private static int _index = 0;
        
        public static void Setup(C context)
        {
                _isActive = true;
                _context = context;
                _index = 1;
            
                context.OnEntityCreated += AddId;
        }

        private static void AddId(IContext context, IEntity entity)
        {
                AddId((C) context, (E)entity);
        }

        private static void AddId(C context, E entity)
        {
                if (_isActive)
                {
                        entity.ReplaceID(new EntityID(_index));
                        _index++;
                }
        }

        public static void Deactivate()
        {
                _isActive = false;
        }

        public static void Activate()
        {
                if (_context.count > 0)
                {
                        // Numbering resumes above the highest ID present: with IDs 2, 5 and 9 the
                        // next entity gets 10. With no entities the counter is left as it was.
                        _index = _context.GetEntities().ToList().Select(e => e.iD.value.ID).Max() + 1;
                }
                
                _isActive = true;
        }
}
