/*
 * Snapshots the game context as a map from entity ID to that entity's persistable components, and
 * writes such a snapshot back by ID. Marshal keeps only entities that have an ID and more than one
 * persistable component, storing the component objects exactly as GetComponent returns them.
 * Unmarshal fills a new entity for each ID that is absent, or replaces components on the existing
 * entity when overwriting is allowed. Each component's slot is found by matching its runtime type
 * against the generated component type table.
 */
using Base.Utils;
using Entitas;
using System.Collections.Generic;

namespace CardStuff.Service
{
    public static class IngameSaveSystem
    {
        public static IngameState MarshalIngameState(GameContext gameContext)
        {
            var ingameEntities = new Dictionary<int, PersistableIngameEntity>();
            foreach (var entity in gameContext.GetEntities())
            {
                if (entity.hasID)
                {
                    var components = new List<IComponent>();
                    foreach (var i in entity.GetComponentIndices())
                    {
                        var component = entity.GetComponent(i);
                        if (component is IPersistableComponent)
                        {
                            components.Add(component);
                        }
                    }
                    // Entities with zero or one persistable component are left out of the
                    // snapshot.
                    if (components.Count > 1)
                    {
                        var info = new PersistableIngameEntity(components.ToArray());
                        // Dictionary.Add throws if two entities report the same ID.
                        ingameEntities.Add(entity.iD.value.ID, info);
                    }
                }
            }
            return new IngameState(ingameEntities);
        }

        public static void UnmarshalIngameState(IngameState state, GameContext gameContext, bool overwriteExistingEntities)
        {
            // The ID creator is switched off while entities are created and filled here, and
            // switched back on after the loop.
            ContextIDCreator<GameEntity, GameContext>.Deactivate();
            foreach (var v in state.IngameEntities)
            {
                var gameEntity = gameContext.GetEntityWithID(new EntityID(v.Key));
                // With overwrite off, an entity that already exists keeps all of its current
                // components; with it on, saved components replace those of the same type and all
                // others stay.
                if(gameEntity == null || overwriteExistingEntities) 
                {
                    if (gameEntity != null)
                    {
                        foreach (var component in v.Value.Components)
                        {
                            // IndexOf returns -1 when the runtime type is not in the table.
                            var i = global::System.Array.IndexOf(GameComponentsLookup.componentTypes, component.GetType());
                            gameEntity.ReplaceComponent(i, component);
                        }                      
                    }
                    else
                    {
                        var newgameEntity = gameContext.CreateEntity(); 
                        foreach (var component in v.Value.Components)
                        {
                            var i = global::System.Array.IndexOf(GameComponentsLookup.componentTypes, component.GetType());
                            newgameEntity.ReplaceComponent(i, component);
                        }                       
                    }              
                }
            }
            ContextIDCreator<GameEntity, GameContext>.Activate();
        }
    }

    public class IngameState
    {
        public readonly IDictionary<int, PersistableIngameEntity> IngameEntities;

        public IngameState(IDictionary<int, PersistableIngameEntity> ingameEntities)
        {
            IngameEntities = ingameEntities;
        }
    }
    public class PersistableIngameEntity
    {
        public readonly IComponent[] Components;

        public PersistableIngameEntity(IComponent[] components)
        {
            Components = components;
        }
    }
}
