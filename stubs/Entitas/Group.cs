// Replacement for the Entitas ECS framework, which no registry serves here: groups, matchers and collectors.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public enum GroupEvent { Added, Removed, AddedOrRemoved }

    public delegate void GroupChanged<TEntity>(IGroup<TEntity> group, TEntity entity, int index, IComponent component) where TEntity : class, IEntity;

    public interface IGroup<TEntity> : IEnumerable<TEntity> where TEntity : class, IEntity
    {
        event GroupChanged<TEntity> OnEntityAdded;
        event GroupChanged<TEntity> OnEntityRemoved;
        IMatcher<TEntity> matcher { get; }
        int count { get; }
        TEntity[] GetEntities();
        List<TEntity> GetEntities(List<TEntity> buffer);
        IEnumerable<TEntity> AsEnumerable();
        TEntity GetSingleEntity();
        ICollector<TEntity> CreateCollector(GroupEvent groupEvent);
    }

    public class Group<TEntity> : IGroup<TEntity> where TEntity : class, IEntity
    {
        public event GroupChanged<TEntity> OnEntityAdded;
        public event GroupChanged<TEntity> OnEntityRemoved;

        readonly HashSet<TEntity> _entities = new HashSet<TEntity>();
        TEntity[] _entitiesCache;

        public Group(IMatcher<TEntity> matcher) { this.matcher = matcher; }

        public IMatcher<TEntity> matcher { get; }
        public int count => _entities.Count;

        internal void Handle(TEntity entity, int index, IComponent component)
        {
            if (matcher.Matches(entity))
            {
                if (!_entities.Add(entity)) return;
                _entitiesCache = null;
                OnEntityAdded?.Invoke(this, entity, index, component);
            }
            else if (_entities.Remove(entity))
            {
                _entitiesCache = null;
                OnEntityRemoved?.Invoke(this, entity, index, component);
            }
        }

        /// <summary>
        /// The update is announced only as a removal and then an addition here; Entitas groups also
        /// raise an OnEntityUpdated event with both components, which this stub does not have.
        /// </summary>
        internal void Update(TEntity entity, int index, IComponent previous, IComponent component)
        {
            if (!_entities.Contains(entity)) return;
            OnEntityRemoved?.Invoke(this, entity, index, previous);
            OnEntityAdded?.Invoke(this, entity, index, component);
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

        public List<TEntity> GetEntities(List<TEntity> buffer)
        {
            buffer.Clear();
            buffer.AddRange(_entities);
            return buffer;
        }

        public IEnumerable<TEntity> AsEnumerable() => _entities;

        public TEntity GetSingleEntity()
        {
            if (_entities.Count > 1)
                throw new EntitasException("Cannot get the single entity from " + matcher + "!", "The group contains " + _entities.Count + " entities.");
            return _entities.FirstOrDefault();
        }

        public ICollector<TEntity> CreateCollector(GroupEvent groupEvent) => new Collector<TEntity>(new IGroup<TEntity>[] { this }, new[] { groupEvent });

        public IEnumerator<TEntity> GetEnumerator() => _entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IMatcher<TEntity> where TEntity : class, IEntity
    {
        int[] indices { get; }
        bool Matches(TEntity entity);
    }

    public interface INoneOfMatcher<TEntity> : IMatcher<TEntity> where TEntity : class, IEntity { }

    public interface IAnyOfMatcher<TEntity> : INoneOfMatcher<TEntity> where TEntity : class, IEntity
    {
        INoneOfMatcher<TEntity> NoneOf(params IMatcher<TEntity>[] matchers);
    }

    public interface IAllOfMatcher<TEntity> : IAnyOfMatcher<TEntity> where TEntity : class, IEntity
    {
        IAnyOfMatcher<TEntity> AnyOf(params IMatcher<TEntity>[] matchers);
    }

    public class Matcher<TEntity> : IAllOfMatcher<TEntity> where TEntity : class, IEntity
    {
        public string[] componentNames;

        int[] _allOf, _anyOf, _noneOf, _indices;
        string _key;

        public int[] indices => _indices ?? (_indices = Merge((_allOf ?? new int[0]).Concat(_anyOf ?? new int[0]).Concat(_noneOf ?? new int[0])));

        public static IAllOfMatcher<TEntity> AllOf(params int[] indices) => new Matcher<TEntity> { _allOf = Merge(indices) };
        public static IAllOfMatcher<TEntity> AllOf(params IMatcher<TEntity>[] matchers) => AllOf(Indices(matchers));
        public static IAnyOfMatcher<TEntity> AnyOf(params int[] indices) => new Matcher<TEntity> { _anyOf = Merge(indices) };
        public static IAnyOfMatcher<TEntity> AnyOf(params IMatcher<TEntity>[] matchers) => AnyOf(Indices(matchers));

        IAnyOfMatcher<TEntity> IAllOfMatcher<TEntity>.AnyOf(params IMatcher<TEntity>[] matchers)
        {
            _anyOf = Merge(Indices(matchers));
            _indices = null;
            _key = null;
            return this;
        }

        public INoneOfMatcher<TEntity> NoneOf(params IMatcher<TEntity>[] matchers)
        {
            _noneOf = Merge(Indices(matchers));
            _indices = null;
            _key = null;
            return this;
        }

        public bool Matches(TEntity entity)
            => (_allOf == null || _allOf.All(entity.HasComponent))
               && (_anyOf == null || _anyOf.Any(entity.HasComponent))
               && (_noneOf == null || !_noneOf.Any(entity.HasComponent));

        /// <summary>
        /// Every index of every matcher is flattened here, unlike Entitas, which throws a
        /// MatcherException when a matcher passed to AllOf, AnyOf or NoneOf does not have exactly
        /// one index.
        /// </summary>
        static int[] Indices(IMatcher<TEntity>[] matchers) => matchers.SelectMany(m => m.indices).ToArray();
        static int[] Merge(IEnumerable<int> indices) => indices.Distinct().OrderBy(i => i).ToArray();
        static string Name(string prefix, int[] indices) => indices == null ? "" : prefix + "(" + string.Join(", ", indices) + ")";

        /// <summary>
        /// componentNames is never read, so the key always lists numeric indices, e.g. AllOf(1, 3),
        /// unlike Entitas, which prints the component names when they are set.
        /// </summary>
        public override string ToString() => _key ?? (_key = Name("AllOf", _allOf) + Name(".AnyOf", _anyOf) + Name(".NoneOf", _noneOf));
        public override bool Equals(object obj) => obj is Matcher<TEntity> m && m.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
    }

    public struct TriggerOnEvent<TEntity> where TEntity : class, IEntity
    {
        public readonly IMatcher<TEntity> matcher;
        public readonly GroupEvent groupEvent;

        public TriggerOnEvent(IMatcher<TEntity> matcher, GroupEvent groupEvent)
        {
            this.matcher = matcher;
            this.groupEvent = groupEvent;
        }
    }

    public static class TriggerOnEventMatcherExtension
    {
        public static TriggerOnEvent<TEntity> Added<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
            => new TriggerOnEvent<TEntity>(matcher, GroupEvent.Added);

        public static TriggerOnEvent<TEntity> Removed<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
            => new TriggerOnEvent<TEntity>(matcher, GroupEvent.Removed);

        public static TriggerOnEvent<TEntity> AddedOrRemoved<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
            => new TriggerOnEvent<TEntity>(matcher, GroupEvent.AddedOrRemoved);
    }

    public interface ICollector
    {
        int count { get; }
        void Activate();
        void Deactivate();
        void ClearCollectedEntities();
        IEnumerable<TCast> GetCollectedEntities<TCast>() where TCast : class, IEntity;
    }

    public interface ICollector<TEntity> : ICollector where TEntity : class, IEntity
    {
        HashSet<TEntity> collectedEntities { get; }
    }

    public class Collector<TEntity> : ICollector<TEntity> where TEntity : class, IEntity
    {
        readonly IGroup<TEntity>[] _groups;
        readonly GroupEvent[] _groupEvents;
        bool _active;

        public Collector(IGroup<TEntity>[] groups, GroupEvent[] groupEvents)
        {
            // The two arrays are not checked against each other in this stub, unlike Entitas,
            // which throws when the number of groups and group events differ.
            _groups = groups;
            _groupEvents = groupEvents;
            Activate();
        }

        public HashSet<TEntity> collectedEntities { get; } = new HashSet<TEntity>();
        public int count => collectedEntities.Count;

        public IEnumerable<TCast> GetCollectedEntities<TCast>() where TCast : class, IEntity => collectedEntities.Cast<TCast>();

        public void Activate()
        {
            if (_active) return;
            _active = true;
            for (int i = 0; i < _groups.Length; i++)
            {
                if (_groupEvents[i] != GroupEvent.Removed) _groups[i].OnEntityAdded += Collect;
                if (_groupEvents[i] != GroupEvent.Added) _groups[i].OnEntityRemoved += Collect;
            }
        }

        public void Deactivate()
        {
            if (!_active) return;
            _active = false;
            for (int i = 0; i < _groups.Length; i++)
            {
                if (_groupEvents[i] != GroupEvent.Removed) _groups[i].OnEntityAdded -= Collect;
                if (_groupEvents[i] != GroupEvent.Added) _groups[i].OnEntityRemoved -= Collect;
            }
            ClearCollectedEntities();
        }

        public void ClearCollectedEntities() => collectedEntities.Clear();

        void Collect(IGroup<TEntity> group, TEntity entity, int index, IComponent component) => collectedEntities.Add(entity);
    }
}
