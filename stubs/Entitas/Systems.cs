// Replacement for the Entitas ECS framework, which no registry serves here: systems and reactive systems.
using System.Collections.Generic;

namespace Entitas
{
    public interface ISystem { }
    public interface IInitializeSystem : ISystem { void Initialize(); }
    public interface IExecuteSystem : ISystem { void Execute(); }
    public interface ICleanupSystem : ISystem { void Cleanup(); }
    public interface ITearDownSystem : ISystem { void TearDown(); }

    public interface IReactiveSystem : IExecuteSystem
    {
        void Activate();
        void Deactivate();
        void Clear();
    }

    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem, ITearDownSystem
    {
        readonly List<IInitializeSystem> _initializeSystems = new List<IInitializeSystem>();
        readonly List<IExecuteSystem> _executeSystems = new List<IExecuteSystem>();
        readonly List<ICleanupSystem> _cleanupSystems = new List<ICleanupSystem>();
        readonly List<ITearDownSystem> _tearDownSystems = new List<ITearDownSystem>();

        public Systems Add(ISystem system)
        {
            if (system is IInitializeSystem initializeSystem) _initializeSystems.Add(initializeSystem);
            if (system is IExecuteSystem executeSystem) _executeSystems.Add(executeSystem);
            if (system is ICleanupSystem cleanupSystem) _cleanupSystems.Add(cleanupSystem);
            if (system is ITearDownSystem tearDownSystem) _tearDownSystems.Add(tearDownSystem);
            return this;
        }

        public void Initialize() { foreach (var system in _initializeSystems) system.Initialize(); }
        public void Execute() { foreach (var system in _executeSystems) system.Execute(); }
        public void Cleanup() { foreach (var system in _cleanupSystems) system.Cleanup(); }
        public void TearDown() { foreach (var system in _tearDownSystems) system.TearDown(); }

        public void DeactivateReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                if (system is IReactiveSystem reactiveSystem) reactiveSystem.Deactivate();
                if (system is Systems nested) nested.DeactivateReactiveSystems();
            }
        }
    }

    public abstract class ReactiveSystem<TEntity> : IReactiveSystem where TEntity : class, IEntity
    {
        readonly ICollector<TEntity> _collector;
        readonly List<TEntity> _buffer = new List<TEntity>();

        protected ReactiveSystem(IContext<TEntity> context) { _collector = GetTrigger(context); }

        protected abstract ICollector<TEntity> GetTrigger(IContext<TEntity> context);
        protected abstract bool Filter(TEntity entity);
        protected abstract void Execute(List<TEntity> entities);

        public void Activate() => _collector.Activate();
        public void Deactivate() => _collector.Deactivate();
        public void Clear() => _collector.ClearCollectedEntities();

        public void Execute()
        {
            if (_collector.count == 0) return;
            // Entities are not retained while buffered here, unlike Entitas, which retains each
            // filtered entity before Execute and releases it afterwards.
            foreach (var entity in _collector.collectedEntities)
                if (Filter(entity)) _buffer.Add(entity);
            _collector.ClearCollectedEntities();
            if (_buffer.Count == 0) return;
            try { Execute(_buffer); }
            finally { _buffer.Clear(); }
        }
    }

    public abstract class MultiReactiveSystem<TEntity, TContexts> : IReactiveSystem where TEntity : class, IEntity where TContexts : class, IContexts
    {
        readonly ICollector[] _collectors;
        readonly HashSet<TEntity> _collected = new HashSet<TEntity>();
        readonly List<TEntity> _buffer = new List<TEntity>();

        protected MultiReactiveSystem(TContexts contexts) { _collectors = GetTrigger(contexts); }

        protected abstract ICollector[] GetTrigger(TContexts contexts);
        protected abstract bool Filter(TEntity entity);
        protected abstract void Execute(List<TEntity> entities);

        public void Activate() { foreach (var collector in _collectors) collector.Activate(); }
        public void Deactivate() { foreach (var collector in _collectors) collector.Deactivate(); }
        public void Clear() { foreach (var collector in _collectors) collector.ClearCollectedEntities(); }

        public void Execute()
        {
            foreach (var collector in _collectors)
            {
                if (collector.count == 0) continue;
                _collected.UnionWith(collector.GetCollectedEntities<TEntity>());
                collector.ClearCollectedEntities();
            }
            foreach (var entity in _collected)
                if (Filter(entity)) _buffer.Add(entity);
            _collected.Clear();
            if (_buffer.Count == 0) return;
            try { Execute(_buffer); }
            finally { _buffer.Clear(); }
        }
    }
}
