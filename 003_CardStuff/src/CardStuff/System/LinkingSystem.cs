/*
 * Mirrors a filtered set of game entities as Godot nodes, one node per entity ID. Subclasses
 * supply the collector trigger, the outer Filter and the InnerFilter. Execute drains the
 * collector: a changed entity is unlinked when it is destroyed or rejected by InnerFilter, and
 * otherwise linked either at once or through a queue. createNodeF and destroyNodeF own node
 * creation and teardown, and onChange fires after any Execute call that linked or unlinked
 * something.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Nodes;
using Entitas;
using Godot;
using Node = Godot.Node;

namespace CardStuff.System
{
    public abstract class LinkingSystem<N>
        : IReactiveSystem
        , IExecuteSystem
        where N : Node
    {
        /// <summary>
        /// Keyed by the entity's ID component, so every entity passed to TryToLink or TryToUnlink
        /// must have one.
        /// </summary>
        private readonly IDictionary<EntityID, N> entity2NodeLookup = new Dictionary<EntityID, N>();
        /// <summary>
        /// Entities waiting for a deferred link, in arrival order.
        /// </summary>
        private readonly List<GameEntity> addList = new List<GameEntity>();

        private readonly Func<GameEntity, N> createNodeF;
        private readonly Action<GameEntity, N> destroyNodeF;
        private readonly bool alwaysRelink;
        private readonly global::System.Action onChange;
        private readonly ICollector<GameEntity> collector;

        private readonly bool deferred;

        public static readonly Action<GameEntity, N> DefaultDestroy =
            (GameEntity e, N n) =>
            {
                if (n is ILinkable l) l.Unlink();
                // QueueFree frees the node at the end of the current frame rather than
                // immediately.
                n.QueueFree();
            };

        public static readonly global::System.Action DefaultOnChange = () => { };//Does nothing

        protected abstract bool InnerFilter(GameEntity e);

        public LinkingSystem(Contexts contexts, Func<GameEntity, N> createNodeF, Action<GameEntity, N> destroyNodeF, bool alwaysRelink, bool deferred)
            : this(contexts, createNodeF, destroyNodeF, alwaysRelink, deferred, DefaultOnChange) { }

        public LinkingSystem(Contexts contexts, Func<GameEntity, N> createNodeF, Action<GameEntity, N> destroyNodeF, bool alwaysRelink, bool deferred, global::System.Action onChange)
        {
            this.createNodeF = createNodeF;
            this.destroyNodeF = destroyNodeF;
            this.alwaysRelink = alwaysRelink;
            this.onChange = onChange;
            this.deferred = deferred;

            // GetTrigger is a virtual call made from the base constructor, so overrides run before
            // the subclass constructor body and should rely only on the context argument.
            collector = GetTrigger(contexts.game);
        }

        public virtual void Execute()
        {
            bool didChange = false;
            if (collector.collectedEntities.Count > 0)
            {
                // Filter runs before the clear, and ToList copies the result so it survives
                // ClearCollectedEntities.
                var changes = collector.collectedEntities.Where(e => Filter(e)).ToList();
                collector.ClearCollectedEntities();
                // The call sits to the left of ||, so it always runs even when didChange is
                // already true.
                didChange = Execute(changes) || didChange;
            }
            if (addList.Count > 0)
            {
                // The bound is never more than 1, so each Execute call links only the oldest
                // queued entity; three queued entities take three calls.
                for(int i = 0; i < Math.Min(1, addList.Count); i++)
                {
                    didChange = TryToLink(addList[0]) || didChange;
                    addList.RemoveAt(0);
                }
            }
            if (didChange)
            {
                onChange();
            }
        }

        ~LinkingSystem()
        {
            Deactivate();
        }

        protected virtual bool Execute(List<GameEntity> entities)
        {
            bool didChange = false;
            foreach (var e in entities)
            {
                if (e.isDestroyed)
                {
                    if (addList.Contains(e))
                    {
                        addList.Remove(e);
                    }
                    else
                    {
                        didChange = TryToUnlink(e) || didChange;
                    }
                }else if (InnerFilter(e))
                {
                    if (alwaysRelink)
                    {
                        // With alwaysRelink, an entity that is already linked loses its node
                        // first, so the link below builds a fresh one.
                        didChange = TryToUnlink(e) || didChange;
                    }
                    if(deferred)
                    {
                        if (!addList.Contains(e)) addList.Add(e);
                    }
                    else
                    {
                        didChange = TryToLink(e) || didChange;
                    }
                }
                else
                {
                    if (addList.Contains(e))
                    {
                        addList.Remove(e);
                    }
                    else
                    {
                        didChange = TryToUnlink(e) || didChange;
                    }
                }
            }
            return didChange;
        }

        protected bool TryToUnlink(GameEntity e)
        {
            if (entity2NodeLookup.TryGetValue(e.iD.value, out var node))
            {
                destroyNodeF(e, node);
                entity2NodeLookup.Remove(e.iD.value);
                return true;
            }
            return false;
        }
        protected bool TryToLink(GameEntity e)
        {
            // When createNodeF returns null, nothing is stored but true is still returned, so the
            // same entity is tried again later and counted as a change each time.
            if(!entity2NodeLookup.ContainsKey(e.iD.value))
            {
                var node = createNodeF(e);
                if (node != null)
                {
                    entity2NodeLookup.Add(e.iD.value, node);
                }
                return true;
            }
            return false;
        }

        protected abstract bool Filter(GameEntity entity);
        protected abstract ICollector<GameEntity> GetTrigger(IContext<GameEntity> context);

        public void Activate()
        {
            collector.Activate();
        }

        public void Deactivate()
        {
            collector.Deactivate();
        }

        public void Clear()
        {
            collector.ClearCollectedEntities();
        }
    }
}
