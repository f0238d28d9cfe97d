// Replacement for the Entitas ECS framework, which no registry serves here: entities and their components.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public interface IComponent { }

    public interface IEntity
    {
        bool isEnabled { get; }
        bool HasComponent(int index);
        IComponent GetComponent(int index);
        int[] GetComponentIndices();
        IComponent CreateComponent(int index, Type type);
        void AddComponent(int index, IComponent component);
        void ReplaceComponent(int index, IComponent component);
        void RemoveComponent(int index);
        void Destroy();
    }

    internal interface IEntityOwner
    {
        void OnChanged(Entity entity, int index, IComponent previous, IComponent component);
        void OnDestroyed(Entity entity);
    }

    public class Entity : IEntity
    {
        /// <summary>
        /// Every add, replace and removal goes through this single owner's OnChanged, and
        /// destruction through its OnDestroyed, unlike Entitas, whose entities raise separate
        /// added, removed, replaced and destroy events that any number of listeners can subscribe
        /// to.
        /// </summary>
        IEntityOwner _owner;
        IComponent[] _components;
        Stack<IComponent>[] _pools;
        int[] _indices;

        public bool isEnabled { get; private set; }

        internal void Initialize(IEntityOwner owner, Stack<IComponent>[] pools)
        {
            _owner = owner;
            _pools = pools;
            _components = new IComponent[pools.Length];
            isEnabled = true;
        }

        public bool HasComponent(int index) => _components[index] != null;

        public IComponent GetComponent(int index)
        {
            // This stub's Entity does not override ToString, so these messages name only the type,
            // unlike Entitas, whose entities describe themselves by creation index and components.
            if (!HasComponent(index))
                throw new EntitasException("Cannot get component " + index + " from " + this + "!", "You should check if an entity has the component before getting it.");
            return _components[index];
        }

        public int[] GetComponentIndices()
        {
            if (_indices == null)
            {
                var indices = new List<int>();
                for (int i = 0; i < _components.Length; i++)
                    if (_components[i] != null) indices.Add(i);
                _indices = indices.ToArray();
            }
            return _indices;
        }

        public Stack<IComponent> GetComponentPool(int index) => _pools[index] ?? (_pools[index] = new Stack<IComponent>());

        public IComponent CreateComponent(int index, Type type)
        {
            var pool = GetComponentPool(index);
            return pool.Count > 0 ? pool.Pop() : (IComponent)Activator.CreateInstance(type);
        }

        public void AddComponent(int index, IComponent component)
        {
            if (HasComponent(index))
                throw new EntitasException("Cannot add component " + index + " to " + this + "!", "You should check if an entity already has the component before adding it or use entity.ReplaceComponent().");
            Set(index, component);
        }

        public void ReplaceComponent(int index, IComponent component) => Set(index, component);

        public void RemoveComponent(int index)
        {
            if (!HasComponent(index))
                throw new EntitasException("Cannot remove component " + index + " from " + this + "!", "You should check if an entity has the component before removing it.");
            Set(index, null);
        }

        public void Destroy()
        {
            if (!isEnabled)
                throw new EntitasException("Cannot destroy " + this + "!", "The entity was already destroyed.");
            for (int i = 0; i < _components.Length; i++)
                if (_components[i] != null) Set(i, null);
            isEnabled = false;
            _owner.OnDestroyed(this);
        }

        void Set(int index, IComponent component)
        {
            if (!isEnabled)
                throw new EntitasException("Cannot change component " + index + " of " + this + "!", "The entity was already destroyed.");
            var previous = _components[index];
            if (previous == null && component == null) return;
            _components[index] = component;
            _indices = null;
            _owner.OnChanged(this, index, previous, component);
            if (previous != null && previous != component) GetComponentPool(index).Push(previous);
        }
    }

    public interface IAERC { }

    public sealed class SafeAERC : IAERC
    {
        /// <summary>
        /// This stub ignores the entity and keeps no owners or retain count, unlike Entitas, whose
        /// SafeAERC records each object that retains the entity.
        /// </summary>
        public SafeAERC(IEntity entity) { }
    }

    public class ContextInfo
    {
        public readonly string name;
        public readonly string[] componentNames;
        public readonly Type[] componentTypes;

        public ContextInfo(string name, string[] componentNames, Type[] componentTypes)
        {
            this.name = name;
            this.componentNames = componentNames;
            this.componentTypes = componentTypes;
        }
    }

    public class EntitasException : Exception
    {
        public EntitasException(string message, string hint) : base(message + "\n" + hint) { }
    }
}
