/*
 * Runs a callback once per event entity. Each Execute asks the subclass for the current entity and
 * calls Trigger only if that entity's ID has not been seen, then records the ID. When the filter
 * returns null, the seen set is cleared, so an entity that goes away and comes back fires again.
 * EntityEventTriggerSystem supplies the filter and the trigger as delegates.
 */
using System;
using System.Collections.Generic;
using Entitas;

namespace Core.System
{
    // Triggers a callback the first time an event entity occurs
    // Different entities are different events, but this system just works off
    // of one entity at a time
    public abstract class BaseEntityEventTriggerSystem : IExecuteSystem
    {
        private readonly ISet<EntityID> called = new HashSet<EntityID>();

        public virtual void Execute()
        {
            var eventEntity = EventEntityFilter();
            if (eventEntity == null)
            {
                called.Clear();
                return;
            }

            if (called.Contains(eventEntity.iD.value)) return;
            Trigger(eventEntity);
            // The ID is recorded only after Trigger returns, so a Trigger that throws is tried
            // again on the next Execute.
            called.Add(eventEntity.iD.value);
        }

        protected abstract IGameOrSimEntity EventEntityFilter();
        protected abstract void Trigger(IGameOrSimEntity eventEntity);
    }

    public class EntityEventTriggerSystem : BaseEntityEventTriggerSystem
    {
        private readonly Action<IGameOrSimEntity> triggerF;
        private readonly Func<IGameOrSimEntity> filterF;

        public EntityEventTriggerSystem(Func<IGameOrSimEntity> filterF, Action<IGameOrSimEntity> triggerF)
        {
            this.triggerF = triggerF;
            this.filterF = filterF;
        }

        protected override IGameOrSimEntity EventEntityFilter()
        {
            return filterF();
        }

        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            triggerF(eventEntity);
        }
    }
}
