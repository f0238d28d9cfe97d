/*
 * Declares per-component access interfaces in the Entitas style, so code can handle any entity
 * type that carries a given component. A component with fields gets a getter, a has flag, and Add,
 * Replace and Remove methods whose parameters mirror its fields. Flag-style components appear as a
 * single settable bool instead.
 */
using Action;
using Base.Board;
using Base.Card;

/// <summary>
/// Flag form of AcceptQuestComponent, which declares no fields.
/// </summary>
public interface IAcceptQuestEntity
{
    bool isAcceptQuest { get; set; }
}

/// <summary>
/// The entity type that ActionExecutionContext passes through OnEntityAction and
/// AppendFinishedAction. Add takes the action, its context, the requested queue and whether it is
/// added as parallel.
/// </summary>
public interface IActionDataEntity
{
    ActionDataComponent actionData { get; }
    bool hasActionData { get; }

    void AddActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel);
    void ReplaceActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel);
    void RemoveActionData();
}

/// <summary>
/// Executor access pairs an ActionExecutor with an ActionQueueName.
/// </summary>
public interface IActionExecutorEntity
{
    ActionExecutorComponent actionExecutor { get; }
    bool hasActionExecutor { get; }

    void AddActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName);
    void ReplaceActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName);
    void RemoveActionExecutor();
}

/// <summary>
/// Holds an array of IActionInterceptor, each offering Prefilter and OnEndAction.
/// </summary>
public interface IActionInterceptorSourceEntity
{
    ActionInterceptorSourceComponent actionInterceptorSource { get; }
    bool hasActionInterceptorSource { get; }

    void AddActionInterceptorSource(IActionInterceptor[] newInterceptors);
    void ReplaceActionInterceptorSource(IActionInterceptor[] newInterceptors);
    void RemoveActionInterceptorSource();
}

/// <summary>
/// Parameters mirror the single cardIDs array of AffectedCardsComponent.
/// </summary>
public interface IAffectedCardsEntity
{
    AffectedCardsComponent affectedCards { get; }
    bool hasAffectedCards { get; }

    void AddAffectedCards(CardDataID[] newCardIDs);
    void ReplaceAffectedCards(CardDataID[] newCardIDs);
    void RemoveAffectedCards();
}

/// <summary>
/// Takes two BoardLocation paths, one unsmoothed and one smoothed.
/// </summary>
public interface IApproachable8NeighborEntity
{
    Approachable8NeighborComponent approachable8Neighbor { get; }
    bool hasApproachable8Neighbor { get; }

    void AddApproachable8Neighbor(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
    void ReplaceApproachable8Neighbor(BoardLocation[] newUnsmoothedPath, BoardLocation[] newSmoothedPath);
    void RemoveApproachable8Neighbor();
}

/// <summary>
/// Attack value combines an integer with an AttackType and two bool flags, quick and slow.
/// </summary>
public interface IAttackValueEntity
{
    AttackValueComponent attackValue { get; }
    bool hasAttackValue { get; }

    void AddAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack);
    void ReplaceAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack);
    void RemoveAttackValue();
}

public interface IAttackValueModifierEntity
{
    AttackValueModifierComponent attackValueModifier { get; }
    bool hasAttackValueModifier { get; }

    void AddAttackValueModifier(int newModifier);
    void ReplaceAttackValueModifier(int newModifier);
    void RemoveAttackValueModifier();
}

/// <summary>
/// Flag whose property begins with has rather than is, yet it is still a settable bool without Add
/// or Remove methods.
/// </summary>
public interface IAttackedThisTurnEntity
{
    bool hasAttackedThisTurn { get; set; }
}

public interface IAttackingWithWeaponEntity
{
    AttackingWithWeaponComponent attackingWithWeapon { get; }
    bool hasAttackingWithWeapon { get; }

    void AddAttackingWithWeapon(EntityID newWithWeapon);
    void ReplaceAttackingWithWeapon(EntityID newWithWeapon);
    void RemoveAttackingWithWeapon();
}

public interface IBacktrackPunishmentEntity
{
    bool isBacktrackPunishment { get; set; }
}

/// <summary>
/// Mirrors the cards array of BanishedCardsComponent.
/// </summary>
public interface IBanishedCardsEntity
{
    BanishedCardsComponent banishedCards { get; }
    bool hasBanishedCards { get; }

    void AddBanishedCards(CardDataID[] newCards);
    void ReplaceBanishedCards(CardDataID[] newCards);
    void RemoveBanishedCards();
}

public interface IBeenAttackedThisTurnEntity
{
    bool hasBeenAttackedThisTurn { get; set; }
}

/// <summary>
/// Mirrors the location field of BoardLocationComponent.
/// </summary>
public interface IBoardLocationEntity
{
    BoardLocationComponent boardLocation { get; }
    bool hasBoardLocation { get; }

    void AddBoardLocation(BoardLocation newLocation);
    void ReplaceBoardLocation(BoardLocation newLocation);
    void RemoveBoardLocation();
}

/// <summary>
/// The doubled Entity follows the component name BoardLocationEntityComponent; its one value is
/// that component's nested Type enum.
/// </summary>
public interface IBoardLocationEntityEntity
{
    BoardLocationEntityComponent boardLocationEntity { get; }
    bool hasBoardLocationEntity { get; }

    void AddBoardLocationEntity(BoardLocationEntityComponent.Type newType);
    void ReplaceBoardLocationEntity(BoardLocationEntityComponent.Type newType);
    void RemoveBoardLocationEntity();
}

public interface IBossEntity
{
    bool isBoss { get; set; }
}

public interface IBossImmunityEntity
{
    bool hasBossImmunity { get; set; }
}

/// <summary>
/// Mirrors the integer phase of BossPhaseComponent.
/// </summary>
public interface IBossPhaseEntity
{
    BossPhaseComponent bossPhase { get; }
    bool hasBossPhase { get; }

    void AddBossPhase(int newPhase);
    void ReplaceBossPhase(int newPhase);
    void RemoveBossPhase();
}

public interface ICardActiveEntity
{
    CardActiveComponent cardActive { get; }
    bool hasCardActive { get; }

    void AddCardActive(bool newIncludingWiggle);
    void ReplaceCardActive(bool newIncludingWiggle);
    void RemoveCardActive();
}

public interface ICardAreaEntity
{
    CardAreaComponent cardArea { get; }
    bool hasCardArea { get; }

    void AddCardArea(CardArea newArea);
    void ReplaceCardArea(CardArea newArea);
    void RemoveCardArea();
}

public interface ICardEntity
{
    CardComponent card { get; }
    bool hasCard { get; }

    void AddCard(CardDataID newData);
    void ReplaceCard(CardDataID newData);
    void RemoveCard();
}

public interface ICardFlippedEntity
{
    bool isCardFlipped { get; set; }
}

public interface ICardInPileIndexEntity
{
    CardInPileIndexComponent cardInPileIndex { get; }
    bool hasCardInPileIndex { get; }

    void AddCardInPileIndex(int newIndex);
    void ReplaceCardInPileIndex(int newIndex);
    void RemoveCardInPileIndex();
}

/// <summary>
/// Holds a via path of board locations and a by-teleport flag.
/// </summary>
public interface ICardInteractableEntity
{
    CardInteractableComponent cardInteractable { get; }
    bool hasCardInteractable { get; }

    void AddCardInteractable(BoardLocation[] newVia, bool newByTeleport);
    void ReplaceCardInteractable(BoardLocation[] newVia, bool newByTeleport);
    void RemoveCardInteractable();
}

public interface ICardPileEntity
{
    bool isCardPile { get; set; }
}

/// <summary>
/// Holds an array of EntityIDs for the cards in a pile.
/// </summary>
public interface ICardsInPileEntity
{
    CardsInPileComponent cardsInPile { get; }
    bool hasCardsInPile { get; }

    void AddCardsInPile(EntityID[] newCardEntityIDs);
    void ReplaceCardsInPile(EntityID[] newCardEntityIDs);
    void RemoveCardsInPile();
}

public interface IChannellingEntity
{
    ChannellingComponent channelling { get; }
    bool hasChannelling { get; }

    void AddChannelling(int newValue);
    void ReplaceChannelling(int newValue);
    void RemoveChannelling();
}

/// <summary>
/// Mirrors the choices array of ChooseRoomComponent.
/// </summary>
public interface IChooseRoomEntity
{
    ChooseRoomComponent chooseRoom { get; }
    bool hasChooseRoom { get; }

    void AddChooseRoom(RoomChoiceData[] newChoices);
    void ReplaceChooseRoom(RoomChoiceData[] newChoices);
    void RemoveChooseRoom();
}

/// <summary>
/// Mirrors the single choice of ChosenRoomComponent.
/// </summary>
public interface IChosenRoomEntity
{
    ChosenRoomComponent chosenRoom { get; }
    bool hasChosenRoom { get; }

    void AddChosenRoom(RoomChoiceData newChoice);
    void ReplaceChosenRoom(RoomChoiceData newChoice);
    void RemoveChosenRoom();
}

/// <summary>
/// Mirrors the one integer value of CollectedGoldComponent.
/// </summary>
public interface ICollectedGoldEntity
{
    CollectedGoldComponent collectedGold { get; }
    bool hasCollectedGold { get; }

    void AddCollectedGold(int newValue);
    void ReplaceCollectedGold(int newValue);
    void RemoveCollectedGold();
}

/// <summary>
/// Mirrors the one integer value of CollectedKeysComponent.
/// </summary>
public interface ICollectedKeysEntity
{
    CollectedKeysComponent collectedKeys { get; }
    bool hasCollectedKeys { get; }

    void AddCollectedKeys(int newValue);
    void ReplaceCollectedKeys(int newValue);
    void RemoveCollectedKeys();
}

/// <summary>
/// Mirrors the heroClass and deckID strings of DeckInventoryComponent, which belongs to the Meta
/// context.
/// </summary>
public interface IDeckInventoryEntity
{
    DeckInventoryComponent deckInventory { get; }
    bool hasDeckInventory { get; }

    void AddDeckInventory(string newHeroClass, string newDeckID);
    void ReplaceDeckInventory(string newHeroClass, string newDeckID);
    void RemoveDeckInventory();
}

public interface IDefenseValueEntity
{
    DefenseValueComponent defenseValue { get; }
    bool hasDefenseValue { get; }

    void AddDefenseValue(int newValue);
    void ReplaceDefenseValue(int newValue);
    void RemoveDefenseValue();
}

public interface IDefenseValueModifierEntity
{
    DefenseValueModifierComponent defenseValueModifier { get; }
    bool hasDefenseValueModifier { get; }

    void AddDefenseValueModifier(int newModifier);
    void ReplaceDefenseValueModifier(int newModifier);
    void RemoveDefenseValueModifier();
}

/// <summary>
/// Mirrors the integer value of DepthCounterComponent.
/// </summary>
public interface IDepthCounterEntity
{
    DepthCounterComponent depthCounter { get; }
    bool hasDepthCounter { get; }

    void AddDepthCounter(int newValue);
    void ReplaceDepthCounter(int newValue);
    void RemoveDepthCounter();
}

/// <summary>
/// Flag form, with no Add or Remove methods.
/// </summary>
public interface IDestroyedEntity
{
    bool isDestroyed { get; set; }
}
