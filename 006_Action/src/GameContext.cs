/*
 * Gives the live game's Entitas context the same face as the simulation context, so rule code can
 * query cards, board locations, turns and run-wide values without knowing which context it runs
 * in. Each run-wide value sits on its own entity, found through a matcher group. The Set, Replace
 * and Remove methods and the flag properties create, update or destroy that entity, and the
 * interface properties read through those lookups. Set throws if the value already exists, Replace
 * falls back to Set when it does not, and Remove expects the entity to be present. Card queries
 * copy the matching entities into new hash sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Contract shared by GameContext and SimContext, as the ContextAware signature shows. Entities
/// come back typed as IGameOrSimEntity, so callers cast to component interfaces such as ITurnEntity
/// or IRoomEntity before they read fields.
/// </summary>
public interface IGameOrSimContext : IContext {
  IGameOrSimEntity _CreateEntity();
  IGameOrSimEntity _GetEntityWithID(EntityID ID);
  /// <summary>
  /// Runs one of two callbacks, chosen by the concrete context. A caller supplies both branches so
  /// that one call site works for either context.
  /// </summary>
  T ContextAware<T>(Func<GameContext, T> ga, Func<SimContext, T> sa);

  IGameOrSimEntity HeroEntity { get; }
  IGameOrSimEntity TurnEntity { get; }
  IGameOrSimEntity RoomEntity { get; }
  IGameOrSimEntity FloorEntity { get; }
  IGameOrSimEntity CollectedGoldEntity { get; }
  IGameOrSimEntity CollectedKeysEntity { get; }
  IGameOrSimEntity GlobalBuffsEntity { get; }
  IGameOrSimEntity NumBacktracksEntity { get; }
  IGameOrSimEntity BanishedCardsEntity { get; }
  IGameOrSimEntity DungeonRunDeckEntity { get; }
  bool IsFloorWon { get; }
  /// <summary>
  /// The only settable member here; in GameContext it creates or destroys the SpentWingedKey flag
  /// entity instead of storing a field.
  /// </summary>
  bool SpentWingedKey { get; set; }
  /// <summary>
  /// In GameContext, RunDifficulty and CurrentTurn fall back to 0 and RunAccessibilityOptions falls
  /// back to its Default when no entity holds them. IngameTick and FloorSeed have no fallback and
  /// need their entity to exist.
  /// </summary>
  int RunDifficulty { get; }
  RunAccessibilityOptions RunAccessibilityOptions { get; }
  long IngameTick { get; }
  int FloorSeed { get; }
  int CurrentTurn { get; }
  bool IsLastRegularRoomOfFloor { get; }
  bool IsFirstRoom { get; }
  /// <summary>
  /// Both work on TurnEntity and cast it to ITurnEntity, so a Turn entity has to exist before
  /// either is called.
  /// </summary>
  void IncreaseTurn();
  void ResetTurns();
  /// <summary>
  /// Each HashSet returned here is built fresh on every call. A caller can add to it or remove from
  /// it without changing the context's entities.
  /// </summary>
  HashSet<IGameOrSimEntity> _GetAliveEnemyCards();
  HashSet<IGameOrSimEntity> _GetEnemyCardsInDungeonDeck();
  HashSet<IGameOrSimEntity> _GetEnemyCardsOnBoard(bool flippedOnly);
  HashSet<IGameOrSimEntity> _GetCardsWithCardArea(CardArea cardArea);
  HashSet<IGameOrSimEntity> _GetEntitiesWithBoardLocation(BoardLocation targetLocation);
  IGameOrSimEntity _GetBoardLocationEntity(BoardLocation targetLocation);
  HashSet<IGameOrSimEntity> _GetCardsWithBoardLocation(BoardLocation targetLocation);
  HashSet<IGameOrSimEntity> _GetEntitiesWithActionExecutor(ActionQueueName actionQueueName);
  bool IsRoomCleared(int room);
  IEnumerable<IGameOrSimEntity> _GetEntitiesWithActionInterceptorSource();
  IEnumerable<IGameOrSimEntity> _GetAllCards();
  IEnumerable<IGameOrSimEntity> _GetAllBoardLocationEntities();
  /// <summary>
  /// Takes one matcher per context type because each implementation can only run its own kind. The
  /// caller must pass matchers that describe the same components.
  /// </summary>
  IEnumerable<IGameOrSimEntity> GetEntities(IMatcher<GameEntity> gameMatcher, IMatcher<SimEntity> simMatcher);
}

// Game
public sealed class GameContext : Context<GameEntity>, IGameOrSimContext, IOnMezzanineEntity {
  public IGameOrSimEntity _GetEntityWithID(EntityID ID) => this.GetEntityWithID(ID);
  /// <summary>
  /// The game context always runs the ga callback and never touches sa.
  /// </summary>
  public T ContextAware<T>(Func<GameContext, T> ga, Func<SimContext, T> sa) => ga(this);

  /// <summary>
  /// Creates a new, empty GameEntity in this context and returns it as the shared interface type.
  /// </summary>
  public IGameOrSimEntity _CreateEntity() => CreateEntity();

  /// <summary>
  /// These forward to the lowercase single-entity lookups further down. Each read therefore runs a
  /// group lookup, and the result is null when no entity carries the component.
  /// </summary>
  public IGameOrSimEntity HeroEntity => heroEntity;
  public IGameOrSimEntity TurnEntity => turnEntity;
  public IGameOrSimEntity RoomEntity => roomEntity;
  public IGameOrSimEntity FloorEntity => floorEntity;
  public IGameOrSimEntity CollectedGoldEntity => collectedGoldEntity;
  public IGameOrSimEntity CollectedKeysEntity => collectedKeysEntity;
  public IGameOrSimEntity GlobalBuffsEntity => globalBuffsEntity;
  public IGameOrSimEntity NumBacktracksEntity => numBacktracksEntity;
  public IGameOrSimEntity BanishedCardsEntity => banishedCardsEntity;
  public IGameOrSimEntity DungeonRunDeckEntity => dungeonRunDeckEntity;
  /// <summary>
  /// True only while an entity carrying the FloorWon flag exists.
  /// </summary>
  public bool IsFloorWon => isFloorWon;
  /// <summary>
  /// Maps the interface name onto the flag property isSpentWingedKey. Setting true when the flag
  /// already exists does nothing, and so does setting false when it is absent.
  /// </summary>
  public bool SpentWingedKey {
    get => isSpentWingedKey;
    set => isSpentWingedKey = value;
  }
  /// <summary>
  /// With no RunDifficulty entity this reads 0. If an entity holds difficulty 3, it reads 3.
  /// </summary>
  public int RunDifficulty => hasRunDifficulty ? runDifficulty.difficulty : 0;
  public RunAccessibilityOptions RunAccessibilityOptions => hasRunAccessibilityOptions ? runAccessibilityOptions.ao : RunAccessibilityOptions.Default;
  /// <summary>
  /// Dereferences the tick entity without a null check, so the IngameTick value must be set before
  /// anything reads it.
  /// </summary>
  public long IngameTick => ingameTick.tick;
  /// <summary>
  /// Also unguarded: it needs SetFloorSeed or ReplaceFloorSeed to have run first.
  /// </summary>
  public int FloorSeed => floorSeed.seed;
  /// <summary>
  /// Reads 0 before the Turn entity exists, while IncreaseTurn needs that entity and cannot run
  /// without it.
  /// </summary>
  public int CurrentTurn => hasTurn ? turn.turn : 0;
  /// <summary>
  /// Looks up entities indexed under RoomCleared with this room number. The result is true when at
  /// least one exists, and false for a room number nobody has marked.
  /// </summary>
  public bool IsRoomCleared(int room) => Enumerable.Any(this.GetEntitiesWithRoomCleared(room));
  /// <summary>
  /// Example: with numRooms 5, room 4 gives 4 &gt;= 4 and reads true, and room 3 reads false. A
  /// boss room never counts, even when its index is last. Without a Room entity the result is
  /// false.
  /// </summary>
  public bool IsLastRegularRoomOfFloor => RoomEntity != null && ((IRoomEntity)RoomEntity).room.room >= ((IRoomEntity)RoomEntity).room.numRooms - 1 && !((IRoomEntity)RoomEntity).room.isBossRoom;
  /// <summary>
  /// Compares the zero-based room index with 0, and reads false when no Room entity exists.
  /// </summary>
  public bool IsFirstRoom => RoomEntity != null && ((IRoomEntity)RoomEntity).room.room == 0;

  /// <summary>
  /// Reads the current turn and writes back one more, for example turn 3 becomes 4. The component
  /// is replaced rather than mutated.
  /// </summary>
  public void IncreaseTurn() => ((ITurnEntity)TurnEntity).ReplaceTurn(((ITurnEntity)TurnEntity).turn.turn + 1);
  /// <summary>
  /// Sets the turn back to 0 but keeps the Turn entity, so the turn that follows a reset is 1.
  /// </summary>
  public void ResetTurns() => ((ITurnEntity)TurnEntity).ReplaceTurn(0);

  /// <summary>
  /// Alive means any enemy card whose area is not Graveyard, so cards still in the deck count as
  /// alive as well as those on the board.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetAliveEnemyCards() => GetGroup(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea, GameMatcher.Enemy))
      .AsEnumerable()
      .Where(c => c.cardArea.Area != CardArea.Graveyard)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// Narrower than the alive query above: it counts only enemy cards in EnemyDrawPile. Enemy cards
  /// in any other area that is not the graveyard are left out here.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetEnemyCardsInDungeonDeck() => GetGroup(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea, GameMatcher.Enemy))
      .AsEnumerable()
      .Where(c => c.cardArea.Area == CardArea.EnemyDrawPile)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// With flippedOnly false, every enemy card in the Board area is returned. With true, board
  /// enemies that lack the CardFlipped flag are dropped. Cards off the board never appear.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetEnemyCardsOnBoard(bool flippedOnly) => GetGroup(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea, GameMatcher.Enemy))
      .AsEnumerable()
      .Where(c => c.cardArea.Area == CardArea.Board && (!flippedOnly || c.isCardFlipped))
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// Starts from the CardArea index instead of a group, then keeps only entities that also have a
  /// Card component. Any non-card entity tagged with the same area is filtered out.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetCardsWithCardArea(CardArea cardArea) => this.GetEntitiesWithCardArea(cardArea)
      .Where(e => e.hasCard)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// Applies no filter: cards, board-location markers and any other entity placed at this location
  /// all come back together.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetEntitiesWithBoardLocation(BoardLocation targetLocation) => this.GetEntitiesWithBoardLocation(targetLocation)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// Returns the board-location marker for one cell, or null when the cell has none. If several
  /// markers share the cell, the first one the index yields is returned.
  /// </summary>
  public IGameOrSimEntity _GetBoardLocationEntity(BoardLocation targetLocation)
    => this.GetEntitiesWithBoardLocation(targetLocation)
      .Cast<IGameOrSimEntity>()
      .FirstOrDefault(e => ((IBoardLocationEntityEntity)e).hasBoardLocationEntity);

  /// <summary>
  /// Same location index as above, but restricted to entities with a Card component, so the cell's
  /// marker entity is excluded.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetCardsWithBoardLocation(BoardLocation targetLocation) => this.GetEntitiesWithBoardLocation(targetLocation)
      .Where(e => e.hasCard)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();

  /// <summary>
  /// Gathers every entity whose action executor is registered for the given queue name.
  /// </summary>
  public HashSet<IGameOrSimEntity> _GetEntitiesWithActionExecutor(ActionQueueName actionQueueName) => this.GetEntitiesWithActionExecutor(actionQueueName)
      .Cast<IGameOrSimEntity>()
      .ToHashSet();
  /// <summary>
  /// Returns a cast sequence rather than a HashSet, so a caller that wants set operations has to
  /// copy it.
  /// </summary>
  public IEnumerable<IGameOrSimEntity> _GetEntitiesWithActionInterceptorSource() => this.GetEntities(GameMatcher.ActionInterceptorSource).Cast<IGameOrSimEntity>();

  /// <summary>
  /// These cover the whole population: every Card entity and every board-location marker, whatever
  /// their area or location.
  /// </summary>
  public IEnumerable<IGameOrSimEntity> _GetAllCards() => GetGroup(GameMatcher.AllOf(GameMatcher.Card)).AsEnumerable();
  public IEnumerable<IGameOrSimEntity> _GetAllBoardLocationEntities() => GetGroup(GameMatcher.AllOf(GameMatcher.BoardLocationEntity)).AsEnumerable();
  /// <summary>
  /// Uses only gameMatcher; simMatcher is ignored in this context. OfType keeps just the entities
  /// that implement the shared interface.
  /// </summary>
  public IEnumerable<IGameOrSimEntity> GetEntities(IMatcher<GameEntity> gameMatcher, IMatcher<SimEntity> simMatcher) => GetGroup(gameMatcher).AsEnumerable().OfType<IGameOrSimEntity>();

  // BanishedCards
  public GameEntity banishedCardsEntity => GetGroup(GameMatcher.BanishedCards).GetSingleEntity();
  /// <summary>
  /// Every unique value below follows the same pattern. A lookup property finds the single entity
  /// that holds the component, or null. The component accessor dereferences that entity and so
  /// needs it to exist.
  /// </summary>
  public BanishedCardsComponent banishedCards => banishedCardsEntity.banishedCards;
  /// <summary>
  /// Presence test used by Set and readers; it is true exactly when the lookup finds an entity.
  /// </summary>
  public bool hasBanishedCards => banishedCardsEntity != null;

  /// <summary>
  /// Refuses to create a second holder and throws an EntitasException if one exists. Otherwise it
  /// creates a new entity dedicated to this component and returns it.
  /// </summary>
  public GameEntity SetBanishedCards(CardDataID[] newCards) {
    if (hasBanishedCards) {
      throw new EntitasException("Could not set BanishedCards!\n" + this + " already has an entity with BanishedCardsComponent!",
        "You should check if the context already has a banishedCardsEntity before setting it or use context.ReplaceBanishedCards().");
    }
    var entity = CreateEntity();
    entity.AddBanishedCards(newCards);
    return entity;
  }

  /// <summary>
  /// Upsert: the first call on an empty context goes through SetBanishedCards and creates the
  /// holder. Later calls replace the component on that same entity.
  /// </summary>
  public void ReplaceBanishedCards(CardDataID[] newCards) {
    var entity = banishedCardsEntity;
    if (entity == null) {
      SetBanishedCards(newCards);
    } else {
      entity.ReplaceBanishedCards(newCards);
    }
  }

  /// <summary>
  /// Destroys the whole holder entity rather than just removing the component. It dereferences the
  /// lookup without a check, so the value must exist.
  /// </summary>
  public void RemoveBanishedCards() => banishedCardsEntity.Destroy();

  // CollectedGold
  public GameEntity collectedGoldEntity => GetGroup(GameMatcher.CollectedGold).GetSingleEntity();
  /// <summary>
  /// Throws a NullReferenceException if read before any gold value has been set, because
  /// collectedGoldEntity is then null.
  /// </summary>
  public CollectedGoldComponent collectedGold => collectedGoldEntity.collectedGold;
  public bool hasCollectedGold => collectedGoldEntity != null;

  /// <summary>
  /// Use this only for the first value; after that, ReplaceCollectedGold changes it without the
  /// duplicate check throwing.
  /// </summary>
  public GameEntity SetCollectedGold(int newValue) {
    if (hasCollectedGold) {
      throw new EntitasException("Could not set CollectedGold!\n" + this + " already has an entity with CollectedGoldComponent!",
        "You should check if the context already has a collectedGoldEntity before setting it or use context.ReplaceCollectedGold().");
    }
    var entity = CreateEntity();
    entity.AddCollectedGold(newValue);
    return entity;
  }

  /// <summary>
  /// Example: on an empty context, ReplaceCollectedGold(10) creates the holder with 10. A later
  /// ReplaceCollectedGold(15) overwrites it on the same entity.
  /// </summary>
  public void ReplaceCollectedGold(int newValue) {
    var entity = collectedGoldEntity;
    if (entity == null) {
      SetCollectedGold(newValue);
    } else {
      entity.ReplaceCollectedGold(newValue);
    }
  }

  /// <summary>
  /// Destroys the gold holder entity; a later Replace then creates a fresh one.
  /// </summary>
  public void RemoveCollectedGold() => collectedGoldEntity.Destroy();

  // CollectedKeys
  public GameEntity collectedKeysEntity => GetGroup(GameMatcher.CollectedKeys).GetSingleEntity();
  /// <summary>
  /// Unguarded like the other component accessors; check hasCollectedKeys first when the value may
  /// be missing.
  /// </summary>
  public CollectedKeysComponent collectedKeys => collectedKeysEntity.collectedKeys;
  public bool hasCollectedKeys => collectedKeysEntity != null;

  /// <summary>
  /// Throws when a keys holder already exists, and otherwise returns the newly created entity.
  /// </summary>
  public GameEntity SetCollectedKeys(int newValue) {
    if (hasCollectedKeys) {
      throw new EntitasException("Could not set CollectedKeys!\n" + this + " already has an entity with CollectedKeysComponent!",
        "You should check if the context already has a collectedKeysEntity before setting it or use context.ReplaceCollectedKeys().");
    }
    var entity = CreateEntity();
    entity.AddCollectedKeys(newValue);
    return entity;
  }

  /// <summary>
  /// Upsert for the key count, mirroring ReplaceCollectedGold.
  /// </summary>
  public void ReplaceCollectedKeys(int newValue) {
    var entity = collectedKeysEntity;
    if (entity == null) {
      SetCollectedKeys(newValue);
    } else {
      entity.ReplaceCollectedKeys(newValue);
    }
  }

  /// <summary>
  /// The keys entity must exist, since Destroy is called on the lookup result directly.
  /// </summary>
  public void RemoveCollectedKeys() => collectedKeysEntity.Destroy();

  // CurrentUIAction
  public GameEntity currentUIActionEntity => GetGroup(GameMatcher.CurrentUIAction).GetSingleEntity();

  /// <summary>
  /// Flag properties have no component data; the flag's presence on some entity is the value.
  /// </summary>
  public bool isCurrentUIAction {
    get => currentUIActionEntity != null;
    set {
      var entity = currentUIActionEntity;
      // Acts only on a change. Setting true with no flag entity creates a new entity carrying just
      // the flag, and setting false destroys that entity. Setting true twice leaves exactly one
      // entity.
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isCurrentUIAction = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // DungeonRunDeck
  public GameEntity dungeonRunDeckEntity => GetGroup(GameMatcher.DungeonRunDeck).GetSingleEntity();
  /// <summary>
  /// Exposes the deck component of the single DungeonRunDeck holder, which must exist when this is
  /// read.
  /// </summary>
  public DungeonRunDeckComponent dungeonRunDeck => dungeonRunDeckEntity.dungeonRunDeck;
  public bool hasDungeonRunDeck => dungeonRunDeckEntity != null;

  /// <summary>
  /// Stores an array of card data IDs on a new holder entity and throws if a deck holder already
  /// exists.
  /// </summary>
  public GameEntity SetDungeonRunDeck(CardDataID[] newCards) {
    if (hasDungeonRunDeck) {
      throw new EntitasException("Could not set DungeonRunDeck!\n" + this + " already has an entity with DungeonRunDeckComponent!",
        "You should check if the context already has a dungeonRunDeckEntity before setting it or use context.ReplaceDungeonRunDeck().");
    }
    var entity = CreateEntity();
    entity.AddDungeonRunDeck(newCards);
    return entity;
  }

  /// <summary>
  /// Creates the deck on first use and replaces the stored array on later calls.
  /// </summary>
  public void ReplaceDungeonRunDeck(CardDataID[] newCards) {
    var entity = dungeonRunDeckEntity;
    if (entity == null) {
      SetDungeonRunDeck(newCards);
    } else {
      entity.ReplaceDungeonRunDeck(newCards);
    }
  }

  /// <summary>
  /// Destroying the holder makes dungeonRunDeckEntity, and through it DungeonRunDeckEntity, read
  /// null.
  /// </summary>
  public void RemoveDungeonRunDeck() => dungeonRunDeckEntity.Destroy();

  // DungeonRunStats
  public GameEntity dungeonRunStatsEntity => GetGroup(GameMatcher.DungeonRunStats).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the run statistics component.
  /// </summary>
  public DungeonRunStatsComponent dungeonRunStats => dungeonRunStatsEntity.dungeonRunStats;
  public bool hasDungeonRunStats => dungeonRunStatsEntity != null;

  /// <summary>
  /// Takes a DungeonRunStatsV1 value and attaches it to a new dedicated entity.
  /// </summary>
  public GameEntity SetDungeonRunStats(DungeonRunStatsV1 newValue) {
    if (hasDungeonRunStats) {
      throw new EntitasException("Could not set DungeonRunStats!\n" + this + " already has an entity with DungeonRunStatsComponent!",
        "You should check if the context already has a dungeonRunStatsEntity before setting it or use context.ReplaceDungeonRunStats().");
    }
    var entity = CreateEntity();
    entity.AddDungeonRunStats(newValue);
    return entity;
  }

  /// <summary>
  /// Upsert for the run statistics, using the same create-or-replace choice as every other unique
  /// value.
  /// </summary>
  public void ReplaceDungeonRunStats(DungeonRunStatsV1 newValue) {
    var entity = dungeonRunStatsEntity;
    if (entity == null) {
      SetDungeonRunStats(newValue);
    } else {
      entity.ReplaceDungeonRunStats(newValue);
    }
  }

  /// <summary>
  /// Requires the statistics entity to exist.
  /// </summary>
  public void RemoveDungeonRunStats() => dungeonRunStatsEntity.Destroy();

  // EnemiesDefeated
  public GameEntity enemiesDefeatedEntity => GetGroup(GameMatcher.EnemiesDefeated).GetSingleEntity();
  public EnemiesDefeatedComponent enemiesDefeated => enemiesDefeatedEntity.enemiesDefeated;
  public bool hasEnemiesDefeated => enemiesDefeatedEntity != null;

  /// <summary>
  /// Holds defeated enemies as an array of card data IDs. Set throws on a second call; use Replace
  /// to change the list.
  /// </summary>
  public GameEntity SetEnemiesDefeated(CardDataID[] newEnemies) {
    if (hasEnemiesDefeated) {
      throw new EntitasException("Could not set EnemiesDefeated!\n" + this + " already has an entity with EnemiesDefeatedComponent!",
        "You should check if the context already has a enemiesDefeatedEntity before setting it or use context.ReplaceEnemiesDefeated().");
    }
    var entity = CreateEntity();
    entity.AddEnemiesDefeated(newEnemies);
    return entity;
  }

  /// <summary>
  /// Passing a new array replaces the whole list; nothing is appended to the old one.
  /// </summary>
  public void ReplaceEnemiesDefeated(CardDataID[] newEnemies) {
    var entity = enemiesDefeatedEntity;
    if (entity == null) {
      SetEnemiesDefeated(newEnemies);
    } else {
      entity.ReplaceEnemiesDefeated(newEnemies);
    }
  }

  public void RemoveEnemiesDefeated() => enemiesDefeatedEntity.Destroy();

  // Floor
  public GameEntity floorEntity => GetGroup(GameMatcher.Floor).GetSingleEntity();
  /// <summary>
  /// Reads the Floor component, which holds both the current floor and the number of floors.
  /// </summary>
  public FloorComponent floor => floorEntity.floor;
  public bool hasFloor => floorEntity != null;

  /// <summary>
  /// Both floor fields live in one component, so creating it needs both values at once.
  /// </summary>
  public GameEntity SetFloor(int newFloor, int newNumFloors) {
    if (hasFloor) {
      throw new EntitasException("Could not set Floor!\n" + this + " already has an entity with FloorComponent!",
        "You should check if the context already has a floorEntity before setting it or use context.ReplaceFloor().");
    }
    var entity = CreateEntity();
    entity.AddFloor(newFloor, newNumFloors);
    return entity;
  }

  /// <summary>
  /// Replace also takes both values, so a caller that changes only the current floor must pass the
  /// existing floor count again.
  /// </summary>
  public void ReplaceFloor(int newFloor, int newNumFloors) {
    var entity = floorEntity;
    if (entity == null) {
      SetFloor(newFloor, newNumFloors);
    } else {
      entity.ReplaceFloor(newFloor, newNumFloors);
    }
  }

  public void RemoveFloor() => floorEntity.Destroy();

  // FloorSeed
  public GameEntity floorSeedEntity => GetGroup(GameMatcher.FloorSeed).GetSingleEntity();
  /// <summary>
  /// The FloorSeed interface property reads through this accessor and so needs the seed entity to
  /// exist.
  /// </summary>
  public FloorSeedComponent floorSeed => floorSeedEntity.floorSeed;
  public bool hasFloorSeed => floorSeedEntity != null;

  public GameEntity SetFloorSeed(int newSeed) {
    if (hasFloorSeed) {
      throw new EntitasException("Could not set FloorSeed!\n" + this + " already has an entity with FloorSeedComponent!",
        "You should check if the context already has a floorSeedEntity before setting it or use context.ReplaceFloorSeed().");
    }
    var entity = CreateEntity();
    entity.AddFloorSeed(newSeed);
    return entity;
  }

  /// <summary>
  /// Creates the seed holder on first use and overwrites the seed afterwards.
  /// </summary>
  public void ReplaceFloorSeed(int newSeed) {
    var entity = floorSeedEntity;
    if (entity == null) {
      SetFloorSeed(newSeed);
    } else {
      entity.ReplaceFloorSeed(newSeed);
    }
  }

  public void RemoveFloorSeed() => floorSeedEntity.Destroy();

  // FloorWon
  public GameEntity floorWonEntity => GetGroup(GameMatcher.FloorWon).GetSingleEntity();

  /// <summary>
  /// Backs the IsFloorWon interface property. Setting false destroys the FloorWon entity, and
  /// setting true creates a new one that carries only this flag.
  /// </summary>
  public bool isFloorWon {
    get => floorWonEntity != null;
    set {
      var entity = floorWonEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isFloorWon = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // GlobalBuffs
  public GameEntity globalBuffsEntity => GetGroup(GameMatcher.GlobalBuffs).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the global buffs component.
  /// </summary>
  public GlobalBuffsComponent globalBuffs => globalBuffsEntity.globalBuffs;
  public bool hasGlobalBuffs => globalBuffsEntity != null;

  /// <summary>
  /// Stores an array of IBuff on a new holder and throws if one already exists.
  /// </summary>
  public GameEntity SetGlobalBuffs(IBuff[] newBuffs) {
    if (hasGlobalBuffs) {
      throw new EntitasException("Could not set GlobalBuffs!\n" + this + " already has an entity with GlobalBuffsComponent!",
        "You should check if the context already has a globalBuffsEntity before setting it or use context.ReplaceGlobalBuffs().");
    }
    var entity = CreateEntity();
    entity.AddGlobalBuffs(newBuffs);
    return entity;
  }

  /// <summary>
  /// Replaces the whole buff array; to add one buff, a caller builds a new array that includes the
  /// existing ones.
  /// </summary>
  public void ReplaceGlobalBuffs(IBuff[] newBuffs) {
    var entity = globalBuffsEntity;
    if (entity == null) {
      SetGlobalBuffs(newBuffs);
    } else {
      entity.ReplaceGlobalBuffs(newBuffs);
    }
  }

  public void RemoveGlobalBuffs() => globalBuffsEntity.Destroy();

  // Hero
  public GameEntity heroEntity => GetGroup(GameMatcher.Hero).GetSingleEntity();

  /// <summary>
  /// Setting false destroys the whole hero entity with all its other components. Setting true
  /// creates a new bare entity carrying only the Hero flag; it does not mark any existing entity.
  /// </summary>
  public bool isHero {
    get => heroEntity != null;
    set {
      var entity = heroEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isHero = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // HeroDied
  public GameEntity heroDiedEntity => GetGroup(GameMatcher.HeroDied).GetSingleEntity();

  /// <summary>
  /// Flag entity signalling a hero death; true creates it once, and false destroys it.
  /// </summary>
  public bool isHeroDied {
    get => heroDiedEntity != null;
    set {
      var entity = heroDiedEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isHeroDied = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // IngameTick
  public GameEntity ingameTickEntity => GetGroup(GameMatcher.IngameTick).GetSingleEntity();
  /// <summary>
  /// Backs IngameTick through an unguarded dereference.
  /// </summary>
  public IngameTickComponent ingameTick => ingameTickEntity.ingameTick;
  public bool hasIngameTick => ingameTickEntity != null;

  /// <summary>
  /// The tick is a long; Set throws if a tick holder already exists.
  /// </summary>
  public GameEntity SetIngameTick(long newTick) {
    if (hasIngameTick) {
      throw new EntitasException("Could not set IngameTick!\n" + this + " already has an entity with IngameTickComponent!",
        "You should check if the context already has a ingameTickEntity before setting it or use context.ReplaceIngameTick().");
    }
    var entity = CreateEntity();
    entity.AddIngameTick(newTick);
    return entity;
  }

  /// <summary>
  /// Usual path for advancing the tick, because it creates the holder when it is missing.
  /// </summary>
  public void ReplaceIngameTick(long newTick) {
    var entity = ingameTickEntity;
    if (entity == null) {
      SetIngameTick(newTick);
    } else {
      entity.ReplaceIngameTick(newTick);
    }
  }

  public void RemoveIngameTick() => ingameTickEntity.Destroy();

  // MoveToNextFloor
  public GameEntity moveToNextFloorEntity => GetGroup(GameMatcher.MoveToNextFloor).GetSingleEntity();

  /// <summary>
  /// Flag entity for moving to the next floor, toggled only on a real change of value.
  /// </summary>
  public bool isMoveToNextFloor {
    get => moveToNextFloorEntity != null;
    set {
      var entity = moveToNextFloorEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isMoveToNextFloor = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // NumBacktracks
  public GameEntity numBacktracksEntity => GetGroup(GameMatcher.NumBacktracks).GetSingleEntity();
  /// <summary>
  /// Backs NumBacktracksEntity's component; null entity means no count recorded yet.
  /// </summary>
  public NumBacktracksComponent numBacktracks => numBacktracksEntity.numBacktracks;
  public bool hasNumBacktracks => numBacktracksEntity != null;

  /// <summary>
  /// Creates the backtrack counter holder and throws if one is present.
  /// </summary>
  public GameEntity SetNumBacktracks(int newNum) {
    if (hasNumBacktracks) {
      throw new EntitasException("Could not set NumBacktracks!\n" + this + " already has an entity with NumBacktracksComponent!",
        "You should check if the context already has a numBacktracksEntity before setting it or use context.ReplaceNumBacktracks().");
    }
    var entity = CreateEntity();
    entity.AddNumBacktracks(newNum);
    return entity;
  }

  /// <summary>
  /// Upsert for the backtrack count.
  /// </summary>
  public void ReplaceNumBacktracks(int newNum) {
    var entity = numBacktracksEntity;
    if (entity == null) {
      SetNumBacktracks(newNum);
    } else {
      entity.ReplaceNumBacktracks(newNum);
    }
  }

  public void RemoveNumBacktracks() => numBacktracksEntity.Destroy();

  // OnMezzanine
  public GameEntity onMezzanineEntity => GetGroup(GameMatcher.OnMezzanine).GetSingleEntity();

  /// <summary>
  /// Flag for being on the mezzanine. Each true-after-false creates a new entity, so references to
  /// an earlier one go stale after it is destroyed.
  /// </summary>
  public bool isOnMezzanine {
    get => onMezzanineEntity != null;
    set {
      var entity = onMezzanineEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isOnMezzanine = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // QuestState
  public GameEntity questStateEntity => GetGroup(GameMatcher.QuestState).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the completed-quest and failed-quest lists.
  /// </summary>
  public QuestStateComponent questState => questStateEntity.questState;
  public bool hasQuestState => questStateEntity != null;

  /// <summary>
  /// Takes completed and failed quest IDs together; both arrays go into a single component.
  /// </summary>
  public GameEntity SetQuestState(string[] newCompletedQuests, string[] newFailedQuests) {
    if (hasQuestState) {
      throw new EntitasException("Could not set QuestState!\n" + this + " already has an entity with QuestStateComponent!",
        "You should check if the context already has a questStateEntity before setting it or use context.ReplaceQuestState().");
    }
    var entity = CreateEntity();
    entity.AddQuestState(newCompletedQuests, newFailedQuests);
    return entity;
  }

  /// <summary>
  /// Both lists are replaced at once, so updating one means passing the other again unchanged.
  /// </summary>
  public void ReplaceQuestState(string[] newCompletedQuests, string[] newFailedQuests) {
    var entity = questStateEntity;
    if (entity == null) {
      SetQuestState(newCompletedQuests, newFailedQuests);
    } else {
      entity.ReplaceQuestState(newCompletedQuests, newFailedQuests);
    }
  }

  public void RemoveQuestState() => questStateEntity.Destroy();

  // QuickTurn
  public GameEntity quickTurnEntity => GetGroup(GameMatcher.QuickTurn).GetSingleEntity();

  /// <summary>
  /// Flag entity for the quick-turn mode; its setter follows the same create-or-destroy rule as the
  /// other flags.
  /// </summary>
  public bool isQuickTurn {
    get => quickTurnEntity != null;
    set {
      var entity = quickTurnEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isQuickTurn = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // Room
  public GameEntity roomEntity => GetGroup(GameMatcher.Room).GetSingleEntity();
  /// <summary>
  /// IsLastRegularRoomOfFloor and IsFirstRoom read these fields through RoomEntity.
  /// </summary>
  public RoomComponent room => roomEntity.room;
  public bool hasRoom => roomEntity != null;

  /// <summary>
  /// Takes the room index, the room count and the boss flag together; Set throws if a room holder
  /// exists.
  /// </summary>
  public GameEntity SetRoom(int newRoom, int newNumRooms, bool newIsBossRoom) {
    if (hasRoom) {
      throw new EntitasException("Could not set Room!\n" + this + " already has an entity with RoomComponent!",
        "You should check if the context already has a roomEntity before setting it or use context.ReplaceRoom().");
    }
    var entity = CreateEntity();
    entity.AddRoom(newRoom, newNumRooms, newIsBossRoom);
    return entity;
  }

  /// <summary>
  /// Moving to another room means passing all three fields; for example ReplaceRoom(2, 5, false)
  /// marks the third of five regular rooms.
  /// </summary>
  public void ReplaceRoom(int newRoom, int newNumRooms, bool newIsBossRoom) {
    var entity = roomEntity;
    if (entity == null) {
      SetRoom(newRoom, newNumRooms, newIsBossRoom);
    } else {
      entity.ReplaceRoom(newRoom, newNumRooms, newIsBossRoom);
    }
  }

  public void RemoveRoom() => roomEntity.Destroy();

  // RoomPhase
  public GameEntity roomPhaseEntity => GetGroup(GameMatcher.RoomPhase).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the current room phase.
  /// </summary>
  public RoomPhaseComponent roomPhase => roomPhaseEntity.roomPhase;
  public bool hasRoomPhase => roomPhaseEntity != null;

  /// <summary>
  /// Creates the phase holder; later phase changes go through ReplaceRoomPhase.
  /// </summary>
  public GameEntity SetRoomPhase(RoomPhase newPhase) {
    if (hasRoomPhase) {
      throw new EntitasException("Could not set RoomPhase!\n" + this + " already has an entity with RoomPhaseComponent!",
        "You should check if the context already has a roomPhaseEntity before setting it or use context.ReplaceRoomPhase().");
    }
    var entity = CreateEntity();
    entity.AddRoomPhase(newPhase);
    return entity;
  }

  /// <summary>
  /// Upsert for the room phase.
  /// </summary>
  public void ReplaceRoomPhase(RoomPhase newPhase) {
    var entity = roomPhaseEntity;
    if (entity == null) {
      SetRoomPhase(newPhase);
    } else {
      entity.ReplaceRoomPhase(newPhase);
    }
  }

  public void RemoveRoomPhase() => roomPhaseEntity.Destroy();

  // RoomStats
  public GameEntity roomStatsEntity => GetGroup(GameMatcher.RoomStats).GetSingleEntity();
  /// <summary>
  /// Holds three counts in one component.
  /// </summary>
  public RoomStatsComponent roomStats => roomStatsEntity.roomStats;
  public bool hasRoomStats => roomStatsEntity != null;

  /// <summary>
  /// All three counts are set together on a new holder.
  /// </summary>
  public GameEntity SetRoomStats(int newNumProps, int newNumDungeon, int newNumHero) {
    if (hasRoomStats) {
      throw new EntitasException("Could not set RoomStats!\n" + this + " already has an entity with RoomStatsComponent!",
        "You should check if the context already has a roomStatsEntity before setting it or use context.ReplaceRoomStats().");
    }
    var entity = CreateEntity();
    entity.AddRoomStats(newNumProps, newNumDungeon, newNumHero);
    return entity;
  }

  /// <summary>
  /// Replacing any one count requires passing the other two as well.
  /// </summary>
  public void ReplaceRoomStats(int newNumProps, int newNumDungeon, int newNumHero) {
    var entity = roomStatsEntity;
    if (entity == null) {
      SetRoomStats(newNumProps, newNumDungeon, newNumHero);
    } else {
      entity.ReplaceRoomStats(newNumProps, newNumDungeon, newNumHero);
    }
  }

  public void RemoveRoomStats() => roomStatsEntity.Destroy();

  // RunAccessibilityOptions
  public GameEntity runAccessibilityOptionsEntity => GetGroup(GameMatcher.RunAccessibilityOptions).GetSingleEntity();
  /// <summary>
  /// The RunAccessibilityOptions interface property checks hasRunAccessibilityOptions before
  /// reading this, so the missing case falls back to Default there.
  /// </summary>
  public RunAccessibilityOptionsComponent runAccessibilityOptions => runAccessibilityOptionsEntity.runAccessibilityOptions;
  public bool hasRunAccessibilityOptions => runAccessibilityOptionsEntity != null;

  /// <summary>
  /// Creates the options holder and throws if one exists.
  /// </summary>
  public GameEntity SetRunAccessibilityOptions(RunAccessibilityOptions newAo) {
    if (hasRunAccessibilityOptions) {
      throw new EntitasException("Could not set RunAccessibilityOptions!\n" + this + " already has an entity with RunAccessibilityOptionsComponent!",
        "You should check if the context already has a runAccessibilityOptionsEntity before setting it or use context.ReplaceRunAccessibilityOptions().");
    }
    var entity = CreateEntity();
    entity.AddRunAccessibilityOptions(newAo);
    return entity;
  }

  /// <summary>
  /// Upsert for the accessibility options.
  /// </summary>
  public void ReplaceRunAccessibilityOptions(RunAccessibilityOptions newAo) {
    var entity = runAccessibilityOptionsEntity;
    if (entity == null) {
      SetRunAccessibilityOptions(newAo);
    } else {
      entity.ReplaceRunAccessibilityOptions(newAo);
    }
  }

  public void RemoveRunAccessibilityOptions() => runAccessibilityOptionsEntity.Destroy();

  // RunDifficulty
  public GameEntity runDifficultyEntity => GetGroup(GameMatcher.RunDifficulty).GetSingleEntity();
  /// <summary>
  /// RunDifficulty on the interface guards this read with hasRunDifficulty.
  /// </summary>
  public RunDifficultyComponent runDifficulty => runDifficultyEntity.runDifficulty;
  public bool hasRunDifficulty => runDifficultyEntity != null;

  /// <summary>
  /// Creates the difficulty holder and throws if one exists.
  /// </summary>
  public GameEntity SetRunDifficulty(int newDifficulty) {
    if (hasRunDifficulty) {
      throw new EntitasException("Could not set RunDifficulty!\n" + this + " already has an entity with RunDifficultyComponent!",
        "You should check if the context already has a runDifficultyEntity before setting it or use context.ReplaceRunDifficulty().");
    }
    var entity = CreateEntity();
    entity.AddRunDifficulty(newDifficulty);
    return entity;
  }

  /// <summary>
  /// Upsert for the difficulty value.
  /// </summary>
  public void ReplaceRunDifficulty(int newDifficulty) {
    var entity = runDifficultyEntity;
    if (entity == null) {
      SetRunDifficulty(newDifficulty);
    } else {
      entity.ReplaceRunDifficulty(newDifficulty);
    }
  }

  public void RemoveRunDifficulty() => runDifficultyEntity.Destroy();

  // RunLost
  public GameEntity runLostEntity => GetGroup(GameMatcher.RunLost).GetSingleEntity();

  /// <summary>
  /// Flag entity for a lost run, created when set true and destroyed when set false.
  /// </summary>
  public bool isRunLost {
    get => runLostEntity != null;
    set {
      var entity = runLostEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isRunLost = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // SoundTrigger
  public GameEntity soundTriggerEntity => GetGroup(GameMatcher.SoundTrigger).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the pending sound triggers.
  /// </summary>
  public SoundTriggerComponent soundTrigger => soundTriggerEntity.soundTrigger;
  public bool hasSoundTrigger => soundTriggerEntity != null;

  /// <summary>
  /// Stores an ISet of triggers, so a trigger cannot appear twice in one stored set.
  /// </summary>
  public GameEntity SetSoundTrigger(ISet<SoundTrigger> newTriggers) {
    if (hasSoundTrigger) {
      throw new EntitasException("Could not set SoundTrigger!\n" + this + " already has an entity with SoundTriggerComponent!",
        "You should check if the context already has a soundTriggerEntity before setting it or use context.ReplaceSoundTrigger().");
    }
    var entity = CreateEntity();
    entity.AddSoundTrigger(newTriggers);
    return entity;
  }

  /// <summary>
  /// Replaces the whole set rather than merging into the previous one.
  /// </summary>
  public void ReplaceSoundTrigger(ISet<SoundTrigger> newTriggers) {
    var entity = soundTriggerEntity;
    if (entity == null) {
      SetSoundTrigger(newTriggers);
    } else {
      entity.ReplaceSoundTrigger(newTriggers);
    }
  }

  public void RemoveSoundTrigger() => soundTriggerEntity.Destroy();

  // SpentWingedKey
  public GameEntity spentWingedKeyEntity => GetGroup(GameMatcher.SpentWingedKey).GetSingleEntity();

  /// <summary>
  /// Backs SpentWingedKey on the interface.
  /// </summary>
  public bool isSpentWingedKey {
    get => spentWingedKeyEntity != null;
    set {
      var entity = spentWingedKeyEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isSpentWingedKey = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // Turn
  public GameEntity turnEntity => GetGroup(GameMatcher.Turn).GetSingleEntity();
  /// <summary>
  /// Unguarded: TurnEntity-based helpers and this accessor all need the Turn entity to exist.
  /// </summary>
  public TurnComponent turn => turnEntity.turn;
  public bool hasTurn => turnEntity != null;

  /// <summary>
  /// Creates the Turn holder with a starting turn and throws if one exists; IncreaseTurn cannot run
  /// before this or ReplaceTurn.
  /// </summary>
  public GameEntity SetTurn(int newTurn) {
    if (hasTurn) {
      throw new EntitasException("Could not set Turn!\n" + this + " already has an entity with TurnComponent!",
        "You should check if the context already has a turnEntity before setting it or use context.ReplaceTurn().");
    }
    var entity = CreateEntity();
    entity.AddTurn(newTurn);
    return entity;
  }

  /// <summary>
  /// Creates the turn entity when it is missing, unlike IncreaseTurn and ResetTurns, which need it
  /// present.
  /// </summary>
  public void ReplaceTurn(int newTurn) {
    var entity = turnEntity;
    if (entity == null) {
      SetTurn(newTurn);
    } else {
      entity.ReplaceTurn(newTurn);
    }
  }

  public void RemoveTurn() => turnEntity.Destroy();

  // UIActionQueue
  public GameEntity uIActionQueueEntity => GetGroup(GameMatcher.UIActionQueue).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the queued board locations.
  /// </summary>
  public UIActionQueueComponent uIActionQueue => uIActionQueueEntity.uIActionQueue;
  public bool hasUIActionQueue => uIActionQueueEntity != null;

  /// <summary>
  /// Stores an array of board locations on a new holder entity.
  /// </summary>
  public GameEntity SetUIActionQueue(BoardLocation[] newQueue) {
    if (hasUIActionQueue) {
      throw new EntitasException("Could not set UIActionQueue!\n" + this + " already has an entity with UIActionQueueComponent!",
        "You should check if the context already has a uIActionQueueEntity before setting it or use context.ReplaceUIActionQueue().");
    }
    var entity = CreateEntity();
    entity.AddUIActionQueue(newQueue);
    return entity;
  }

  /// <summary>
  /// Replaces the whole queue array at once.
  /// </summary>
  public void ReplaceUIActionQueue(BoardLocation[] newQueue) {
    var entity = uIActionQueueEntity;
    if (entity == null) {
      SetUIActionQueue(newQueue);
    } else {
      entity.ReplaceUIActionQueue(newQueue);
    }
  }

  public void RemoveUIActionQueue() => uIActionQueueEntity.Destroy();

  // UIMouseHovered
  public GameEntity uIMouseHoveredEntity => GetGroup(GameMatcher.UIMouseHovered).GetSingleEntity();

  /// <summary>
  /// Flag entity for mouse hover, toggled only on a real change of value.
  /// </summary>
  public bool isUIMouseHovered {
    get => uIMouseHoveredEntity != null;
    set {
      var entity = uIMouseHoveredEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isUIMouseHovered = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // UITouchPressed
  public GameEntity uITouchPressedEntity => GetGroup(GameMatcher.UITouchPressed).GetSingleEntity();

  /// <summary>
  /// Flag entity for a touch press, with the same toggle behaviour.
  /// </summary>
  public bool isUITouchPressed {
    get => uITouchPressedEntity != null;
    set {
      var entity = uITouchPressedEntity;
      if (value != (entity != null)) {
        if (value) {
          CreateEntity().isUITouchPressed = true;
        } else {
          entity.Destroy();
        }
      }
    }
  }

  // UndosLeft
  public GameEntity undosLeftEntity => GetGroup(GameMatcher.UndosLeft).GetSingleEntity();
  /// <summary>
  /// Unguarded read of the remaining undo count.
  /// </summary>
  public UndosLeftComponent undosLeft => undosLeftEntity.undosLeft;
  public bool hasUndosLeft => undosLeftEntity != null;

  /// <summary>
  /// Creates the undo counter holder and throws if one exists.
  /// </summary>
  public GameEntity SetUndosLeft(int newNum) {
    if (hasUndosLeft) {
      throw new EntitasException("Could not set UndosLeft!\n" + this + " already has an entity with UndosLeftComponent!",
        "You should check if the context already has a undosLeftEntity before setting it or use context.ReplaceUndosLeft().");
    }
    var entity = CreateEntity();
    entity.AddUndosLeft(newNum);
    return entity;
  }

  /// <summary>
  /// Upsert for the undo count.
  /// </summary>
  public void ReplaceUndosLeft(int newNum) {
    var entity = undosLeftEntity;
    if (entity == null) {
      SetUndosLeft(newNum);
    } else {
      entity.ReplaceUndosLeft(newNum);
    }
  }

  public void RemoveUndosLeft() => undosLeftEntity.Destroy();

  /// <summary>
  /// Per Entitas' Context constructor, the arguments are, in order: the component total that sizes
  /// each entity's component array (it must match GameComponentsLookup), the first creation index,
  /// the context info built from the generated component names and types, the reference counter
  /// SafeAERC for each entity, and the factory for new GameEntity objects.
  /// </summary>
  public GameContext()
    : base(
        156,
        0,
        new ContextInfo("Game", GameComponentsLookup.componentNames, GameComponentsLookup.componentTypes),
        entity => new SafeAERC(entity),
        () => new GameEntity()) {
  }
}
