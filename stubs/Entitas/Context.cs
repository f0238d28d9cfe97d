// Replacement for the Entitas ECS framework, which no registry serves here: contexts and entity indices.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public delegate void ContextEntityChanged(IContext context, IEntity entity);

    public interface IContext
    {
        int count { get; }
        void DestroyAllEntities();
        void RemoveAllEventHandlers();
        void Reset();
    }

    public interface IContext<TEntity> : IContext where TEntity : class, IEntity
    {
        TEntity CreateEntity();
        TEntity[] GetEntities();
        IGroup<TEntity> GetGroup(IMatcher<TEntity> matcher);
    }

    public interface IContexts
    {
        IContext[] allContexts { get; }
    }

    public class Context<TEntity> : IContext<TEntity>, IEntityOwner where TEntity : class, IEntity
    {
        public event ContextEntityChanged OnEntityCreated;

        readonly ContextInfo _contextInfo;
        readonly Func<TEntity> _entityFactory;
        readonly Stack<IComponent>[] _pools;
        readonly List<Group<TEntity>>[] _groupsForIndex;
        readonly HashSet<TEntity> _entities = new HashSet<TEntity>();
        readonly Dictionary<IMatcher<TEntity>, Group<TEntity>> _groups = new Dictionary<IMatcher<TEntity>, Group<TEntity>>();
        readonly Dictionary<string, IEntityIndex> _entityIndices = new Dictionary<string, IEntityIndex>();
        TEntity[] _entitiesCache;

        /// <summary>
        /// startCreationIndex and aercFactory are ignored here; Entitas numbers each new entity
        /// from startCreationIndex and gives it a reference counter made by aercFactory.
        /// </summary>
        public Context(int totalComponents, int startCreationIndex, ContextInfo contextInfo, Func<IEntity, IAERC> aercFactory, Func<TEntity> entityFactory)
        {
            _contextInfo = contextInfo;
            _entityFactory = entityFactory;
            _pools = new Stack<IComponent>[totalComponents];
            _groupsForIndex = new List<Group<TEntity>>[totalComponents];
        }

        public int count => _entities.Count;

        /// <summary>
        /// This stub builds a new entity on every call, while an Entitas context first reuses one
        /// that was destroyed earlier.
        /// </summary>
        public TEntity CreateEntity()
        {
            var entity = _entityFactory();
            ((Entity)(object)entity).Initialize(this, _pools);
            _entities.Add(entity);
            _entitiesCache = null;
            OnEntityCreated?.Invoke(this, entity);
            return entity;
        }

        public TEntity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new TEntity[_entities.Count];
                _entities.CopyTo(_entitiesCache);
            }
            return _entitiesCache;
        }

        public IGroup<TEntity> GetGroup(IMatcher<TEntity> matcher)
        {
            if (!_groups.TryGetValue(matcher, out var group))
            {
                group = new Group<TEntity>(matcher);
                foreach (var entity in _entities) group.Handle(entity, -1, null);
                _groups.Add(matcher, group);
                foreach (var index in matcher.indices)
                    (_groupsForIndex[index] ?? (_groupsForIndex[index] = new List<Group<TEntity>>())).Add(group);
            }
            return group;
        }

        public void AddEntityIndex(IEntityIndex entityIndex) => _entityIndices.Add(entityIndex.name, entityIndex);

        public IEntityIndex GetEntityIndex(string name)
        {
            if (!_entityIndices.TryGetValue(name, out var entityIndex))
                throw new EntitasException("Cannot get EntityIndex '" + name + "' from " + this + "!", "You should add an EntityIndex with that name first.");
            return entityIndex;
        }

        public void DestroyAllEntities()
        {
            foreach (var entity in GetEntities()) entity.Destroy();
        }

        /// <summary>
        /// Only OnEntityCreated exists here; the Entitas context also clears its entity-destroyed
        /// and group-created events.
        /// </summary>
        public void RemoveAllEventHandlers() => OnEntityCreated = null;

        public void Reset() => DestroyAllEntities();

        public override string ToString() => _contextInfo.name;

        void IEntityOwner.OnChanged(Entity entity, int index, IComponent previous, IComponent component)
        {
            var groups = _groupsForIndex[index];
            if (groups == null) return;
            var e = (TEntity)(object)entity;
            for (int i = 0; i < groups.Count; i++)
            {
                if (previous != null && component != null) groups[i].Update(e, index, previous, component);
                else groups[i].Handle(e, index, previous ?? component);
            }
        }

        /// <summary>
        /// Here the entity is only dropped from the set; Entitas also keeps it as retained until it
        /// is released, and then stores it for reuse.
        /// </summary>
        void IEntityOwner.OnDestroyed(Entity entity)
        {
            _entities.Remove((TEntity)(object)entity);
            _entitiesCache = null;
        }
    }

    public static class ContextExtension
    {
        public static TEntity[] GetEntities<TEntity>(this IContext<TEntity> context, IMatcher<TEntity> matcher) where TEntity : class, IEntity
            => context.GetGroup(matcher).GetEntities();

        public static ICollector<TEntity> CreateCollector<TEntity>(this IContext<TEntity> context, IMatcher<TEntity> matcher) where TEntity : class, IEntity
            => context.CreateCollector(matcher.Added());

        public static ICollector<TEntity> CreateCollector<TEntity>(this IContext<TEntity> context, params TriggerOnEvent<TEntity>[] triggers) where TEntity : class, IEntity
        {
            var groups = new IGroup<TEntity>[triggers.Length];
            var groupEvents = new GroupEvent[triggers.Length];
            for (int i = 0; i < triggers.Length; i++)
            {
                groups[i] = context.GetGroup(triggers[i].matcher);
                groupEvents[i] = triggers[i].groupEvent;
            }
            return new Collector<TEntity>(groups, groupEvents);
        }
    }

    public interface IEntityIndex
    {
        string name { get; }
    }

    public abstract class AbstractEntityIndex<TEntity, TKey> : IEntityIndex where TEntity : class, IEntity
    {
        public string name { get; }

        protected AbstractEntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey)
        {
            this.name = name;
            foreach (var entity in group) AddEntity(getKey(entity, entity.GetComponent(group.matcher.indices[0])), entity);
            group.OnEntityAdded += (g, entity, index, component) => AddEntity(getKey(entity, component), entity);
            group.OnEntityRemoved += (g, entity, index, component) => RemoveEntity(getKey(entity, component), entity);
        }

        protected abstract void AddEntity(TKey key, TEntity entity);
        protected abstract void RemoveEntity(TKey key, TEntity entity);
    }

    public class EntityIndex<TEntity, TKey> : AbstractEntityIndex<TEntity, TKey> where TEntity : class, IEntity
    {
        readonly Dictionary<TKey, HashSet<TEntity>> _index = new Dictionary<TKey, HashSet<TEntity>>();

        public EntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey) : base(name, group, getKey) { }

        public HashSet<TEntity> GetEntities(TKey key)
        {
            if (!_index.TryGetValue(key, out var entities)) _index.Add(key, entities = new HashSet<TEntity>());
            return entities;
        }

        protected override void AddEntity(TKey key, TEntity entity) => GetEntities(key).Add(entity);

        protected override void RemoveEntity(TKey key, TEntity entity) => GetEntities(key).Remove(entity);
    }

    public class PrimaryEntityIndex<TEntity, TKey> : AbstractEntityIndex<TEntity, TKey> where TEntity : class, IEntity
    {
        readonly Dictionary<TKey, TEntity> _index = new Dictionary<TKey, TEntity>();

        public PrimaryEntityIndex(string name, IGroup<TEntity> group, Func<TEntity, IComponent, TKey> getKey) : base(name, group, getKey) { }

        public TEntity GetEntity(TKey key) => _index.TryGetValue(key, out var entity) ? entity : null;

        protected override void AddEntity(TKey key, TEntity entity)
        {
            if (_index.ContainsKey(key))
                throw new EntitasException("Entity for key '" + key + "' already exists in " + name + "!", "Only one entity for a primary key is allowed.");
            _index.Add(key, entity);
        }

        protected override void RemoveEntity(TKey key, TEntity entity) => _index.Remove(key);
    }
}
