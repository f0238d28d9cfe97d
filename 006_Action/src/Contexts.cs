/*
 * Owns the game, input and sim Entitas contexts and registers the named entity indices used to
 * look entities up by key. The constructor creates the three contexts, then reflectively calls
 * each public method marked [PostConstructor], which is how InitializeEntityIndices runs. Each
 * index name is registered in both game and sim, and ID is also registered in input. The
 * ContextsExtensions helpers find the index by name in whichever context they extend and cast it
 * to the matching key type. One process-wide instance is reachable through sharedInstance.
 */
using Action;
using Base.Board;
using Base.Card;
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System;
using System.Linq;
using System.Reflection;

public class Contexts : IContexts {

    public const string ActionExecutor = "ActionExecutor";
    public const string BoardLocation = "BoardLocation";
    public const string CardArea = "CardArea";
    public const string ID = "ID";
    public const string RoomCleared = "RoomCleared";

    /// <summary>
    /// Created lazily on the first read of sharedInstance. The setter can swap it, and after
    /// setting null the next read creates a fresh instance.
    /// </summary>
    static Contexts _sharedInstance;

    public static Contexts sharedInstance {
        get {
            if (_sharedInstance == null) {
                _sharedInstance = new Contexts();
            }

            return _sharedInstance;
        }
        set { _sharedInstance = value; }
    }

    public GameContext game { get; set; }
    public InputContext input { get; set; }
    public SimContext sim { get; set; }

    /// <summary>
    /// Builds a new array on every read, in the order game, input, sim. It picks up whatever the
    /// properties reference at that moment, so a reassigned context is included.
    /// </summary>
    public IContext[] allContexts { get { return new IContext [] { game, input, sim }; } }

    public Contexts() {
        game = new GameContext();
        input = new InputContext();
        sim = new SimContext();

        // GetMethods returns only public methods, so only public [PostConstructor] methods run; in
        // this class that is InitializeEntityIndices. The contexts must already exist at this
        // point because the indices are built on their groups.
        var postConstructors = GetType().GetMethods()
            .Where(method => Attribute.IsDefined(method, typeof(PostConstructorAttribute)));
        foreach (var postConstructor in postConstructors) {
            postConstructor.Invoke(this, null);
        }
    }

    /// <summary>
    /// Calls Reset on each context in allContexts order, so it acts on the contexts currently
    /// assigned to the properties.
    /// </summary>
    public void Reset() {
        var contexts = allContexts;
        for (int i = 0; i < contexts.Length; i++) {
            contexts[i].Reset();
        }
    }

    /// <summary>
    /// ActionExecutor, BoardLocation, CardArea and RoomCleared are EntityIndex instances, where one
    /// key maps to a set of entities. ID is a PrimaryEntityIndex, where one key maps to a single
    /// entity, so two entities with the same EntityID in one context are rejected. Each index is
    /// built on the group for its component, and each lambda reads the key from the component
    /// value.
    /// </summary>
    [PostConstructor]
    public void InitializeEntityIndices() {
        game.AddEntityIndex(new EntityIndex<GameEntity, Action.ActionQueueName>(ActionExecutor, game.GetGroup(GameMatcher.ActionExecutor), (e, c) => ((ActionExecutorComponent)c).QueueName));

        sim.AddEntityIndex(new EntityIndex<SimEntity, Action.ActionQueueName>(ActionExecutor, sim.GetGroup(SimMatcher.ActionExecutor), (e, c) => ((ActionExecutorComponent)c).QueueName));

        game.AddEntityIndex(new EntityIndex<GameEntity, Base.Board.BoardLocation>(BoardLocation, game.GetGroup(GameMatcher.BoardLocation), (e, c) => ((BoardLocationComponent)c).location));

        sim.AddEntityIndex(new EntityIndex<SimEntity, Base.Board.BoardLocation>(BoardLocation, sim.GetGroup(SimMatcher.BoardLocation), (e, c) => ((BoardLocationComponent)c).location));

        game.AddEntityIndex(new EntityIndex<GameEntity, Base.Card.CardArea>(CardArea, game.GetGroup(GameMatcher.CardArea), (e, c) => ((CardAreaComponent)c).Area));

        sim.AddEntityIndex(new EntityIndex<SimEntity, Base.Card.CardArea>(CardArea, sim.GetGroup(SimMatcher.CardArea), (e, c) => ((CardAreaComponent)c).Area));

        game.AddEntityIndex(new PrimaryEntityIndex<GameEntity, EntityID>(ID, game.GetGroup(GameMatcher.ID), (e, c) => ((IDComponent)c).value));

        sim.AddEntityIndex(new PrimaryEntityIndex<SimEntity, EntityID>(ID, sim.GetGroup(SimMatcher.ID), (e, c) => ((IDComponent)c).value));

        // Input registers only the ID index, so GetEntityWithID is the only lookup provided for
        // InputContext.
        input.AddEntityIndex(new PrimaryEntityIndex<InputEntity, EntityID>(ID, input.GetGroup(InputMatcher.ID), (e, c) => ((IDComponent)c).value));

        game.AddEntityIndex(new EntityIndex<GameEntity, int>(RoomCleared, game.GetGroup(GameMatcher.RoomCleared), (e, c) => ((RoomClearedComponent)c).room));

        sim.AddEntityIndex(new EntityIndex<SimEntity, int>(RoomCleared, sim.GetGroup(SimMatcher.RoomCleared), (e, c) => ((RoomClearedComponent)c).room));

    }
}

// Context extension
public static class ContextsExtensions {

    /// <summary>
    /// Each lookup fetches the index by its name constant and casts it to the exact generic type
    /// registered in InitializeEntityIndices. Changing a key type in one place but not the other
    /// makes this cast throw InvalidCastException.
    /// </summary>
    public static System.Collections.Generic.HashSet<GameEntity> GetEntitiesWithActionExecutor(this GameContext context, Action.ActionQueueName QueueName) {
        return ((EntityIndex<GameEntity, Action.ActionQueueName>)context.GetEntityIndex(Contexts.ActionExecutor)).GetEntities(QueueName);
    }

    public static System.Collections.Generic.HashSet<SimEntity> GetEntitiesWithActionExecutor(this SimContext context, Action.ActionQueueName QueueName) {
        return ((EntityIndex<SimEntity, Action.ActionQueueName>)context.GetEntityIndex(Contexts.ActionExecutor)).GetEntities(QueueName);
    }

    public static System.Collections.Generic.HashSet<GameEntity> GetEntitiesWithBoardLocation(this GameContext context, Base.Board.BoardLocation location) {
        return ((EntityIndex<GameEntity, Base.Board.BoardLocation>)context.GetEntityIndex(Contexts.BoardLocation)).GetEntities(location);
    }

    public static System.Collections.Generic.HashSet<SimEntity> GetEntitiesWithBoardLocation(this SimContext context, Base.Board.BoardLocation location) {
        return ((EntityIndex<SimEntity, Base.Board.BoardLocation>)context.GetEntityIndex(Contexts.BoardLocation)).GetEntities(location);
    }

    public static System.Collections.Generic.HashSet<GameEntity> GetEntitiesWithCardArea(this GameContext context, Base.Card.CardArea Area) {
        return ((EntityIndex<GameEntity, Base.Card.CardArea>)context.GetEntityIndex(Contexts.CardArea)).GetEntities(Area);
    }

    public static System.Collections.Generic.HashSet<SimEntity> GetEntitiesWithCardArea(this SimContext context, Base.Card.CardArea Area) {
        return ((EntityIndex<SimEntity, Base.Card.CardArea>)context.GetEntityIndex(Contexts.CardArea)).GetEntities(Area);
    }

    /// <summary>
    /// Uses the primary index, so the result is a single entity for the EntityID rather than a set.
    /// </summary>
    public static GameEntity GetEntityWithID(this GameContext context, EntityID value) {
        return ((PrimaryEntityIndex<GameEntity, EntityID>)context.GetEntityIndex(Contexts.ID)).GetEntity(value);
    }

    public static SimEntity GetEntityWithID(this SimContext context, EntityID value) {
        return ((PrimaryEntityIndex<SimEntity, EntityID>)context.GetEntityIndex(Contexts.ID)).GetEntity(value);
    }

    public static InputEntity GetEntityWithID(this InputContext context, EntityID value) {
        return ((PrimaryEntityIndex<InputEntity, EntityID>)context.GetEntityIndex(Contexts.ID)).GetEntity(value);
    }

    public static System.Collections.Generic.HashSet<GameEntity> GetEntitiesWithRoomCleared(this GameContext context, int room) {
        return ((EntityIndex<GameEntity, int>)context.GetEntityIndex(Contexts.RoomCleared)).GetEntities(room);
    }

    public static System.Collections.Generic.HashSet<SimEntity> GetEntitiesWithRoomCleared(this SimContext context, int room) {
        return ((EntityIndex<SimEntity, int>)context.GetEntityIndex(Contexts.RoomCleared)).GetEntities(room);
    }
}
