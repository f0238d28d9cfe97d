/*
 * Common view over the live game context and the simulation context, so game rules can run against
 * either one. It extends the Entitas IContext and carries its own on-mezzanine flag, exposes
 * entities for hero, turn, room, floor and run state, and offers queries that return
 * IGameOrSimEntity values for cards, board locations and action executors.
 */
using Base;
using Base.Board;
using Base.Card;
using Base.Utils;
using Entitas;
using System.Collections.Generic;

public interface IGameOrSimContext:IContext, IOnMezzanineEntity {
	public IGameOrSimEntity HeroEntity { get; }
	public IGameOrSimEntity TurnEntity { get; }
	public IGameOrSimEntity RoomEntity { get; }
	public IGameOrSimEntity FloorEntity { get; }
	public bool IsFloorWon { get; }
	public bool SpentWingedKey { get; set; }
	public IGameOrSimEntity CollectedGoldEntity { get; }
	public IGameOrSimEntity CollectedKeysEntity { get; }
	public IGameOrSimEntity GlobalBuffsEntity { get; }
	public IGameOrSimEntity NumBacktracksEntity { get; }
	public IGameOrSimEntity BanishedCardsEntity { get; }
	public IGameOrSimEntity DungeonRunDeckEntity { get; }
	public int RunDifficulty { get; }
	public RunAccessibilityOptions RunAccessibilityOptions { get; }

	long IngameTick { get; }

	int FloorSeed { get; }
	int CurrentTurn { get; }
	bool IsLastRegularRoomOfFloor { get; }
	bool IsFirstRoom { get; }
	void IncreaseTurn();
	void ResetTurns();
	/// <summary>
	/// Underscore-prefixed members return IGameOrSimEntity values or sets rather than concrete game
	/// or simulation entities.
	/// </summary>
	IGameOrSimEntity _GetEntityWithID(EntityID ID);
	/// <summary>
	/// Takes one function per concrete context, GameContext or SimContext, so callers can reach
	/// type-specific APIs and still get a T back.
	/// </summary>
	T ContextAware<T>(System.Func<GameContext, T> ga, System.Func<SimContext, T> sa);
	IGameOrSimEntity _CreateEntity();
	HashSet<IGameOrSimEntity> _GetAliveEnemyCards();
	HashSet<IGameOrSimEntity> _GetEnemyCardsInDungeonDeck();
	IEnumerable<IGameOrSimEntity> _GetAllCards();
	IEnumerable<IGameOrSimEntity> _GetAllBoardLocationEntities();
	HashSet<IGameOrSimEntity> _GetEnemyCardsOnBoard(bool flippedOnly);
	HashSet<IGameOrSimEntity> _GetCardsWithCardArea(CardArea cardArea);
	HashSet<IGameOrSimEntity> _GetEntitiesWithBoardLocation(BoardLocation targetLocation);
	IGameOrSimEntity _GetBoardLocationEntity(BoardLocation targetLocation);
	HashSet<IGameOrSimEntity> _GetCardsWithBoardLocation(BoardLocation targetLocation);
	HashSet<IGameOrSimEntity> _GetEntitiesWithActionExecutor(Action.ActionQueueName actionQueueName);
	IEnumerable<IGameOrSimEntity> _GetEntitiesWithActionInterceptorSource();
	bool IsRoomCleared(int room);
	/// <summary>
	/// Takes a matcher for each entity type, since game and simulation entities are matched
	/// separately.
	/// </summary>
	IEnumerable<IGameOrSimEntity> GetEntities(IMatcher<GameEntity> gameMatcher, IMatcher<SimEntity> simMatcher);
}
