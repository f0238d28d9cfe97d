/*
 * Gives simulation entities typed access to every component kind: a getter, a has check, and Add,
 * Replace and Remove methods that forward to Entitas index-based calls using the
 * SimComponentsLookup indices aliased as L. Field-less tag components appear as bool properties
 * whose setter goes through SetFlag, attaching a pooled or shared static instance on true and
 * detaching it on false. Data components are built by New from the entity's per-index pool, so
 * each Add and Replace writes every field before attaching. Listener components also get
 * single-listener add and remove overloads that grow one shared List.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using L = SimComponentsLookup;

public sealed partial class SimEntity : Entitas.Entity, IGameOrSimEntity, IDestroyableEntity {
    /// <summary>
    /// Returns a component for the given index, typed as T. Entitas CreateComponent pops an
    /// instance from that index's pool when one is waiting and otherwise constructs a new one, so
    /// the result may be a recycled object still holding another owner's old values. That is why
    /// every Add and Replace below assigns all fields before attaching. If T differs from the type
    /// pooled at that index, the cast throws InvalidCastException.
    /// </summary>
    T New<T>(int index) where T : Entitas.IComponent => (T)CreateComponent(index, typeof(T));
    /// <summary>
    /// Turns a field-less tag component on or off. The early return when value already matches
    /// HasComponent makes the setter idempotent: Entitas AddComponent throws on an index already
    /// present and RemoveComponent throws on one that is absent. Without it, setting true twice, or
    /// false on a bare entity, would fail. On add it prefers a pooled instance and falls back to
    /// the shared static one. Removal pushes the detached instance into that index's pool, which is
    /// where later adds find it.
    /// </summary>
    void SetFlag(int index, Entitas.IComponent shared, bool value) { if (value == HasComponent(index)) return; if (value) { var componentPool = GetComponentPool(index); AddComponent(index, componentPool.Count > 0 ? componentPool.Pop() : shared); } else { RemoveComponent(index); } }
    /// <summary>
    /// Shared by all SimEntity instances and attached only when the AcceptQuest pool is empty, so
    /// several entities can hold this exact object at once. The pattern depends on the component
    /// carrying no per-entity state; a field on it would show one entity's value on every other
    /// holder.
    /// </summary>
    static readonly AcceptQuestComponent acceptQuestComponent = new AcceptQuestComponent();
    /// <summary>
    /// Reading is a presence check; writing attaches or detaches the tag and does nothing when the
    /// state already matches. Only real changes reach Entitas, so only they raise added or removed
    /// events and move the entity in or out of groups matching AcceptQuest.
    /// </summary>
    public bool isAcceptQuest { get => HasComponent(L.AcceptQuest); set => SetFlag(L.AcceptQuest, acceptQuestComponent, value); }
    /// <summary>
    /// Casts whatever sits at the ActionData index. Entitas GetComponent throws when the entity
    /// lacks the component, so read hasActionData first wherever it may be absent.
    /// </summary>
    public ActionDataComponent actionData => (ActionDataComponent)GetComponent(L.ActionData);
    public bool hasActionData => HasComponent(L.ActionData);
    /// <summary>
    /// Sets all four fields on a possibly recycled instance before AddComponent, so no value from a
    /// previous owner survives. AddComponent throws when ActionData is already present; overwriting
    /// needs ReplaceActionData instead. Data and context are stored as passed, with no null check.
    /// </summary>
    public void AddActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel) { var c = New<ActionDataComponent>(L.ActionData); c.Data = newData; c.Context = newContext; c.RequestedQueue = newRequestedQueue; c.AddAsParallel = newAddAsParallel; AddComponent(L.ActionData, c); }
    /// <summary>
    /// Builds a fresh component instead of mutating the current one, then swaps it in. Entitas
    /// ReplaceComponent adds the component when none is present. Otherwise it raises the replaced
    /// event and returns the previous instance to the pool, so a reference still held to the old
    /// actionData object may later be reused and overwritten by another New at this index.
    /// </summary>
    public void ReplaceActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel) { var c = New<ActionDataComponent>(L.ActionData); c.Data = newData; c.Context = newContext; c.RequestedQueue = newRequestedQueue; c.AddAsParallel = newAddAsParallel; ReplaceComponent(L.ActionData, c); }
    /// <summary>
    /// Entitas throws if ActionData is absent, so conditional removal needs a hasActionData guard;
    /// the detached instance returns to the pool for the next New at this index.
    /// </summary>
    public void RemoveActionData() => RemoveComponent(L.ActionData);
    public ActionExecutorComponent actionExecutor => (ActionExecutorComponent)GetComponent(L.ActionExecutor);
    public bool hasActionExecutor => HasComponent(L.ActionExecutor);
    /// <summary>
    /// Executor and queue name are written together. QueueName here is stored independently of
    /// ActionDataComponent.RequestedQueue; nothing in this method compares or links the two.
    /// </summary>
    public void AddActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName) { var c = New<ActionExecutorComponent>(L.ActionExecutor); c.Executor = newExecutor; c.QueueName = newQueueName; AddComponent(L.ActionExecutor, c); }
    public void ReplaceActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName) { var c = New<ActionExecutorComponent>(L.ActionExecutor); c.Executor = newExecutor; c.QueueName = newQueueName; ReplaceComponent(L.ActionExecutor, c); }
    public void RemoveActionExecutor() => RemoveComponent(L.ActionExecutor);
    public ActionInterceptorSourceComponent actionInterceptorSource => (ActionInterceptorSourceComponent)GetComponent(L.ActionInterceptorSource);
    public bool hasActionInterceptorSource => HasComponent(L.ActionInterceptorSource);
    /// <summary>
    /// Stores the interceptor array as passed. Changing elements of that array afterwards alters
    /// what the component holds without any Entitas event, so groups and listeners only learn of a
    /// change through ReplaceActionInterceptorSource.
    /// </summary>
    public void AddActionInterceptorSource(IActionInterceptor[] newInterceptors) { var c = New<ActionInterceptorSourceComponent>(L.ActionInterceptorSource); c.Interceptors = newInterceptors; AddComponent(L.ActionInterceptorSource, c); }
    public void ReplaceActionInterceptorSource(IActionInterceptor[] newInterceptors) { var c = New<ActionInterceptorSourceComponent>(L.ActionInterceptorSource); c.Interceptors = newInterceptors; ReplaceComponent(L.ActionInterceptorSource, c); }
    public void RemoveActionInterceptorSource() => RemoveComponent(L.ActionInterceptorSource);
    public AffectedCardsComponent affectedCards => (AffectedCardsComponent)GetComponent(L.AffectedCards);
    public bool hasAffectedCards => HasComponent(L.AffectedCards);
    /// <summary>
    /// An empty CardDataID array is stored like any other and still makes hasAffectedCards true.
    /// Presence of the component says nothing about whether the array has entries.
    /// </summary>
    public void AddAffectedCards(CardDataID[] newCardIDs) { var c = New<AffectedCardsComponent>(L.AffectedCards); c.cardIDs = newCardIDs; AddComponent(L.AffectedCards, c); }
    public void ReplaceAffectedCards(CardDataID[] newCardIDs) { var c = New<AffectedCardsComponent>(L.AffectedCards); c.cardIDs = newCardIDs; ReplaceComponent(L.AffectedCards, c); }
    public void RemoveAffectedCards() => RemoveComponent(L.AffectedCards);
    public Approachable8NeighborComponent approachable8Neighbor => (Approachable8NeighborComponent)GetComponent(L.Approachable8Neighbor);
    public bool hasApproachable8Neighbor => HasComponent(L.Approachable8Neighbor);
    /// <summary>
    /// Both paths are stored side by side with no check that they share endpoints or length. A
    /// caller wanting the unsmoothed route reads unsmoothedPath; the smoothed one is a separate
    /// array.
    /// </summary>
    public void AddApproachable8Neighbor(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<Approachable8NeighborComponent>(L.Approachable8Neighbor); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.Approachable8Neighbor, c); }
    public void ReplaceApproachable8Neighbor(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<Approachable8NeighborComponent>(L.Approachable8Neighbor); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.Approachable8Neighbor, c); }
    public void RemoveApproachable8Neighbor() => RemoveComponent(L.Approachable8Neighbor);
    /// <summary>
    /// Fallback instance for the AttackedThisTurn tag, shared across entities and used only when
    /// that index's pool is empty.
    /// </summary>
    static readonly AttackedThisTurnComponent attackedThisTurnComponent = new AttackedThisTurnComponent();
    /// <summary>
    /// Named with has rather than is, yet it behaves exactly like the is tags: true attaches, false
    /// detaches, and repeated writes change nothing. Nothing in this class clears it, so each
    /// entity needs an explicit false write to reset it.
    /// </summary>
    public bool hasAttackedThisTurn { get => HasComponent(L.AttackedThisTurn); set => SetFlag(L.AttackedThisTurn, attackedThisTurnComponent, value); }
    public AttackingWithWeaponComponent attackingWithWeapon => (AttackingWithWeaponComponent)GetComponent(L.AttackingWithWeapon);
    public bool hasAttackingWithWeapon => HasComponent(L.AttackingWithWeapon);
    /// <summary>
    /// Refers to the weapon by EntityID instead of holding the entity, so reading it needs a lookup
    /// by ID elsewhere. The ID stays stored even if that entity is later destroyed, since nothing
    /// here clears it.
    /// </summary>
    public void AddAttackingWithWeapon(EntityID newWithWeapon) { var c = New<AttackingWithWeaponComponent>(L.AttackingWithWeapon); c.withWeapon = newWithWeapon; AddComponent(L.AttackingWithWeapon, c); }
    public void ReplaceAttackingWithWeapon(EntityID newWithWeapon) { var c = New<AttackingWithWeaponComponent>(L.AttackingWithWeapon); c.withWeapon = newWithWeapon; ReplaceComponent(L.AttackingWithWeapon, c); }
    public void RemoveAttackingWithWeapon() => RemoveComponent(L.AttackingWithWeapon);
    public AttackValueComponent attackValue => (AttackValueComponent)GetComponent(L.AttackValue);
    public bool hasAttackValue => HasComponent(L.AttackValue);
    /// <summary>
    /// Value, attack type and both speed flags are written together without validation: quickAttack
    /// and slowAttack may both be true, and a negative value is kept. Example: AddAttackValue(-2,
    /// t, true, true) stores -2 with both flags set.
    /// </summary>
    public void AddAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<AttackValueComponent>(L.AttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; AddComponent(L.AttackValue, c); }
    public void ReplaceAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<AttackValueComponent>(L.AttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; ReplaceComponent(L.AttackValue, c); }
    public void RemoveAttackValue() => RemoveComponent(L.AttackValue);
    public AttackValueModifierComponent attackValueModifier => (AttackValueModifierComponent)GetComponent(L.AttackValueModifier);
    public bool hasAttackValueModifier => HasComponent(L.AttackValueModifier);
    /// <summary>
    /// Holds only the modifier. Nothing here combines it with AttackValue, so changing it leaves
    /// any stored FinalAttackValue exactly as it was.
    /// </summary>
    public void AddAttackValueModifier(int newModifier) { var c = New<AttackValueModifierComponent>(L.AttackValueModifier); c.modifier = newModifier; AddComponent(L.AttackValueModifier, c); }
    public void ReplaceAttackValueModifier(int newModifier) { var c = New<AttackValueModifierComponent>(L.AttackValueModifier); c.modifier = newModifier; ReplaceComponent(L.AttackValueModifier, c); }
    public void RemoveAttackValueModifier() => RemoveComponent(L.AttackValueModifier);
    static readonly BacktrackPunishmentComponent backtrackPunishmentComponent = new BacktrackPunishmentComponent();
    /// <summary>
    /// BacktrackPunishment is exposed only as a bool, so callers never handle its component object;
    /// the shared instance on the line above backs it when the pool is empty.
    /// </summary>
    public bool isBacktrackPunishment { get => HasComponent(L.BacktrackPunishment); set => SetFlag(L.BacktrackPunishment, backtrackPunishmentComponent, value); }
    public BanishedCardsComponent banishedCards => (BanishedCardsComponent)GetComponent(L.BanishedCards);
    public bool hasBanishedCards => HasComponent(L.BanishedCards);
    /// <summary>
    /// Banished card IDs live in a fixed-length array, and AddBanishedCards throws once the
    /// component exists. Adding one more card therefore means building a longer array and
    /// replacing. Example: holding [a, b], banishing c is ReplaceBanishedCards([a, b, c]).
    /// </summary>
    public void AddBanishedCards(CardDataID[] newCards) { var c = New<BanishedCardsComponent>(L.BanishedCards); c.cards = newCards; AddComponent(L.BanishedCards, c); }
    public void ReplaceBanishedCards(CardDataID[] newCards) { var c = New<BanishedCardsComponent>(L.BanishedCards); c.cards = newCards; ReplaceComponent(L.BanishedCards, c); }
    public void RemoveBanishedCards() => RemoveComponent(L.BanishedCards);
    static readonly BeenAttackedThisTurnComponent beenAttackedThisTurnComponent = new BeenAttackedThisTurnComponent();
    /// <summary>
    /// Independent of hasAttackedThisTurn: each tag has its own index, so setting or clearing one
    /// leaves the other untouched.
    /// </summary>
    public bool hasBeenAttackedThisTurn { get => HasComponent(L.BeenAttackedThisTurn); set => SetFlag(L.BeenAttackedThisTurn, beenAttackedThisTurnComponent, value); }
    public BoardLocationComponent boardLocation => (BoardLocationComponent)GetComponent(L.BoardLocation);
    public bool hasBoardLocation => HasComponent(L.BoardLocation);
    /// <summary>
    /// Overwrites nothing else on the entity. To keep the old spot, write PreviousBoardLocation
    /// before calling ReplaceBoardLocation; no code here copies the old location across.
    /// </summary>
    public void AddBoardLocation(BoardLocation newLocation) { var c = New<BoardLocationComponent>(L.BoardLocation); c.location = newLocation; AddComponent(L.BoardLocation, c); }
    public void ReplaceBoardLocation(BoardLocation newLocation) { var c = New<BoardLocationComponent>(L.BoardLocation); c.location = newLocation; ReplaceComponent(L.BoardLocation, c); }
    public void RemoveBoardLocation() => RemoveComponent(L.BoardLocation);
    public BoardLocationEntityComponent boardLocationEntity => (BoardLocationEntityComponent)GetComponent(L.BoardLocationEntity);
    public bool hasBoardLocationEntity => HasComponent(L.BoardLocationEntity);
    /// <summary>
    /// The stored kind is BoardLocationEntityComponent's own nested Type enum, so that enum's
    /// definition sets which values mean anything; no range check happens here.
    /// </summary>
    public void AddBoardLocationEntity(BoardLocationEntityComponent.Type newType) { var c = New<BoardLocationEntityComponent>(L.BoardLocationEntity); c.type = newType; AddComponent(L.BoardLocationEntity, c); }
    public void ReplaceBoardLocationEntity(BoardLocationEntityComponent.Type newType) { var c = New<BoardLocationEntityComponent>(L.BoardLocationEntity); c.type = newType; ReplaceComponent(L.BoardLocationEntity, c); }
    public void RemoveBoardLocationEntity() => RemoveComponent(L.BoardLocationEntity);
    static readonly BossComponent bossComponent = new BossComponent();
    /// <summary>
    /// isBoss is a plain tag, separate from RoomComponent.isBossRoom, and neither setter updates
    /// the other.
    /// </summary>
    public bool isBoss { get => HasComponent(L.Boss); set => SetFlag(L.Boss, bossComponent, value); }
    static readonly BossImmunityComponent bossImmunityComponent = new BossImmunityComponent();
    /// <summary>
    /// BossImmunity sits on its own index, apart from every ImmunityTo tag below; setting it sets
    /// none of the others.
    /// </summary>
    public bool hasBossImmunity { get => HasComponent(L.BossImmunity); set => SetFlag(L.BossImmunity, bossImmunityComponent, value); }
    public BossPhaseComponent bossPhase => (BossPhaseComponent)GetComponent(L.BossPhase);
    public bool hasBossPhase => HasComponent(L.BossPhase);
    /// <summary>
    /// Phase is stored with no bounds. Advancing it is ReplaceBossPhase(bossPhase.phase + 1), whose
    /// read throws if BossPhase was never added.
    /// </summary>
    public void AddBossPhase(int newPhase) { var c = New<BossPhaseComponent>(L.BossPhase); c.phase = newPhase; AddComponent(L.BossPhase, c); }
    public void ReplaceBossPhase(int newPhase) { var c = New<BossPhaseComponent>(L.BossPhase); c.phase = newPhase; ReplaceComponent(L.BossPhase, c); }
    public void RemoveBossPhase() => RemoveComponent(L.BossPhase);
    public CardActiveComponent cardActive => (CardActiveComponent)GetComponent(L.CardActive);
    public bool hasCardActive => HasComponent(L.CardActive);
    /// <summary>
    /// includingWiggle is the only field. ReplaceCardActive with an unchanged bool still creates a
    /// new instance and raises the replaced event, so repeated replacements are never silent.
    /// </summary>
    public void AddCardActive(bool newIncludingWiggle) { var c = New<CardActiveComponent>(L.CardActive); c.includingWiggle = newIncludingWiggle; AddComponent(L.CardActive, c); }
    public void ReplaceCardActive(bool newIncludingWiggle) { var c = New<CardActiveComponent>(L.CardActive); c.includingWiggle = newIncludingWiggle; ReplaceComponent(L.CardActive, c); }
    public void RemoveCardActive() => RemoveComponent(L.CardActive);
    public CardAreaComponent cardArea => (CardAreaComponent)GetComponent(L.CardArea);
    public bool hasCardArea => HasComponent(L.CardArea);
    /// <summary>
    /// Moving a card to another area goes through ReplaceCardArea; AddCardArea on an entity that
    /// already has an area throws.
    /// </summary>
    public void AddCardArea(CardArea newArea) { var c = New<CardAreaComponent>(L.CardArea); c.Area = newArea; AddComponent(L.CardArea, c); }
    public void ReplaceCardArea(CardArea newArea) { var c = New<CardAreaComponent>(L.CardArea); c.Area = newArea; ReplaceComponent(L.CardArea, c); }
    public void RemoveCardArea() => RemoveComponent(L.CardArea);
    public CardComponent card => (CardComponent)GetComponent(L.Card);
    public bool hasCard => HasComponent(L.Card);
    /// <summary>
    /// Identifies the card by CardDataID only; the component keeps no further card data itself.
    /// </summary>
    public void AddCard(CardDataID newData) { var c = New<CardComponent>(L.Card); c.data = newData; AddComponent(L.Card, c); }
    public void ReplaceCard(CardDataID newData) { var c = New<CardComponent>(L.Card); c.data = newData; ReplaceComponent(L.Card, c); }
    public void RemoveCard() => RemoveComponent(L.Card);
    static readonly CardFlippedComponent cardFlippedComponent = new CardFlippedComponent();
    /// <summary>
    /// Flip state is pure presence, with no third value. Reading it never throws, unlike the data
    /// getters, because it only calls HasComponent.
    /// </summary>
    public bool isCardFlipped { get => HasComponent(L.CardFlipped); set => SetFlag(L.CardFlipped, cardFlippedComponent, value); }
    public CardInPileIndexComponent cardInPileIndex => (CardInPileIndexComponent)GetComponent(L.CardInPileIndex);
    public bool hasCardInPileIndex => HasComponent(L.CardInPileIndex);
    /// <summary>
    /// The index is not checked against any pile's CardsInPile array, so the two can disagree if
    /// one is updated without the other. Example: a card at index 2 keeps that value after its pile
    /// array shrinks to two entries unless it is replaced too.
    /// </summary>
    public void AddCardInPileIndex(int newIndex) { var c = New<CardInPileIndexComponent>(L.CardInPileIndex); c.index = newIndex; AddComponent(L.CardInPileIndex, c); }
    public void ReplaceCardInPileIndex(int newIndex) { var c = New<CardInPileIndexComponent>(L.CardInPileIndex); c.index = newIndex; ReplaceComponent(L.CardInPileIndex, c); }
    public void RemoveCardInPileIndex() => RemoveComponent(L.CardInPileIndex);
    public CardInteractableComponent cardInteractable => (CardInteractableComponent)GetComponent(L.CardInteractable);
    public bool hasCardInteractable => HasComponent(L.CardInteractable);
    /// <summary>
    /// via and byTeleport are stored as passed, including a null or empty via; nothing checks that
    /// byTeleport agrees with the locations given.
    /// </summary>
    public void AddCardInteractable(BoardLocation[] newVia, bool newByTeleport) { var c = New<CardInteractableComponent>(L.CardInteractable); c.via = newVia; c.byTeleport = newByTeleport; AddComponent(L.CardInteractable, c); }
    public void ReplaceCardInteractable(BoardLocation[] newVia, bool newByTeleport) { var c = New<CardInteractableComponent>(L.CardInteractable); c.via = newVia; c.byTeleport = newByTeleport; ReplaceComponent(L.CardInteractable, c); }
    public void RemoveCardInteractable() => RemoveComponent(L.CardInteractable);
    static readonly CardPileComponent cardPileComponent = new CardPileComponent();
    /// <summary>
    /// Pile tag only; the member list is the separate CardsInPile component, which this setter
    /// neither creates nor removes.
    /// </summary>
    public bool isCardPile { get => HasComponent(L.CardPile); set => SetFlag(L.CardPile, cardPileComponent, value); }
    public CardsInPileComponent cardsInPile => (CardsInPileComponent)GetComponent(L.CardsInPile);
    public bool hasCardsInPile => HasComponent(L.CardsInPile);
    /// <summary>
    /// Members are EntityIDs kept in exactly the order passed. Nothing sorts them or checks them
    /// against the CardInPileIndex values on the member entities.
    /// </summary>
    public void AddCardsInPile(EntityID[] newCardEntityIDs) { var c = New<CardsInPileComponent>(L.CardsInPile); c.CardEntityIDs = newCardEntityIDs; AddComponent(L.CardsInPile, c); }
    public void ReplaceCardsInPile(EntityID[] newCardEntityIDs) { var c = New<CardsInPileComponent>(L.CardsInPile); c.CardEntityIDs = newCardEntityIDs; ReplaceComponent(L.CardsInPile, c); }
    public void RemoveCardsInPile() => RemoveComponent(L.CardsInPile);
    public ChannellingComponent channelling => (ChannellingComponent)GetComponent(L.Channelling);
    public bool hasChannelling => HasComponent(L.Channelling);
    /// <summary>
    /// A single int with no bounds. Zero is stored like any value, so hasChannelling stays true at
    /// zero until RemoveChannelling runs.
    /// </summary>
    public void AddChannelling(int newValue) { var c = New<ChannellingComponent>(L.Channelling); c.value = newValue; AddComponent(L.Channelling, c); }
    public void ReplaceChannelling(int newValue) { var c = New<ChannellingComponent>(L.Channelling); c.value = newValue; ReplaceComponent(L.Channelling, c); }
    public void RemoveChannelling() => RemoveComponent(L.Channelling);
    public ChooseRoomComponent chooseRoom => (ChooseRoomComponent)GetComponent(L.ChooseRoom);
    public bool hasChooseRoom => HasComponent(L.ChooseRoom);
    /// <summary>
    /// Offers a set of RoomChoiceData. The pick goes into the separate ChosenRoom component, and
    /// nothing here removes ChooseRoom when ChosenRoom is added, so both may sit on the entity
    /// together.
    /// </summary>
    public void AddChooseRoom(RoomChoiceData[] newChoices) { var c = New<ChooseRoomComponent>(L.ChooseRoom); c.choices = newChoices; AddComponent(L.ChooseRoom, c); }
    public void ReplaceChooseRoom(RoomChoiceData[] newChoices) { var c = New<ChooseRoomComponent>(L.ChooseRoom); c.choices = newChoices; ReplaceComponent(L.ChooseRoom, c); }
    public void RemoveChooseRoom() => RemoveComponent(L.ChooseRoom);
    public ChosenRoomComponent chosenRoom => (ChosenRoomComponent)GetComponent(L.ChosenRoom);
    public bool hasChosenRoom => HasComponent(L.ChosenRoom);
    /// <summary>
    /// Holds one RoomChoiceData; nothing checks that it was among the choices stored in ChooseRoom.
    /// </summary>
    public void AddChosenRoom(RoomChoiceData newChoice) { var c = New<ChosenRoomComponent>(L.ChosenRoom); c.choice = newChoice; AddComponent(L.ChosenRoom, c); }
    public void ReplaceChosenRoom(RoomChoiceData newChoice) { var c = New<ChosenRoomComponent>(L.ChosenRoom); c.choice = newChoice; ReplaceComponent(L.ChosenRoom, c); }
    public void RemoveChosenRoom() => RemoveComponent(L.ChosenRoom);
    public CollectedGoldComponent collectedGold => (CollectedGoldComponent)GetComponent(L.CollectedGold);
    public bool hasCollectedGold => HasComponent(L.CollectedGold);
    /// <summary>
    /// The running total is stored whole, with no range check. Adding 7 gold to 10 is
    /// ReplaceCollectedGold(collectedGold.value + 7), giving 17; a negative result would be kept
    /// just the same.
    /// </summary>
    public void AddCollectedGold(int newValue) { var c = New<CollectedGoldComponent>(L.CollectedGold); c.value = newValue; AddComponent(L.CollectedGold, c); }
    public void ReplaceCollectedGold(int newValue) { var c = New<CollectedGoldComponent>(L.CollectedGold); c.value = newValue; ReplaceComponent(L.CollectedGold, c); }
    public void RemoveCollectedGold() => RemoveComponent(L.CollectedGold);
    public CollectedKeysComponent collectedKeys => (CollectedKeysComponent)GetComponent(L.CollectedKeys);
    public bool hasCollectedKeys => HasComponent(L.CollectedKeys);
    /// <summary>
    /// Keys have their own component and index, so changing the key count never touches gold, and
    /// the reverse holds too.
    /// </summary>
    public void AddCollectedKeys(int newValue) { var c = New<CollectedKeysComponent>(L.CollectedKeys); c.value = newValue; AddComponent(L.CollectedKeys, c); }
    public void ReplaceCollectedKeys(int newValue) { var c = New<CollectedKeysComponent>(L.CollectedKeys); c.value = newValue; ReplaceComponent(L.CollectedKeys, c); }
    public void RemoveCollectedKeys() => RemoveComponent(L.CollectedKeys);
    public DeckInventoryComponent deckInventory => (DeckInventoryComponent)GetComponent(L.DeckInventory);
    public bool hasDeckInventory => HasComponent(L.DeckInventory);
    /// <summary>
    /// heroClass and deckID are stored as passed, including null or empty strings; nothing here
    /// validates either value.
    /// </summary>
    public void AddDeckInventory(string newHeroClass, string newDeckID) { var c = New<DeckInventoryComponent>(L.DeckInventory); c.heroClass = newHeroClass; c.deckID = newDeckID; AddComponent(L.DeckInventory, c); }
    public void ReplaceDeckInventory(string newHeroClass, string newDeckID) { var c = New<DeckInventoryComponent>(L.DeckInventory); c.heroClass = newHeroClass; c.deckID = newDeckID; ReplaceComponent(L.DeckInventory, c); }
    public void RemoveDeckInventory() => RemoveComponent(L.DeckInventory);
    public DefenseValueComponent defenseValue => (DefenseValueComponent)GetComponent(L.DefenseValue);
    public bool hasDefenseValue => HasComponent(L.DefenseValue);
    /// <summary>
    /// Base defense is stored unchecked, so ReplaceDefenseValue(-1) keeps -1.
    /// </summary>
    public void AddDefenseValue(int newValue) { var c = New<DefenseValueComponent>(L.DefenseValue); c.value = newValue; AddComponent(L.DefenseValue, c); }
    public void ReplaceDefenseValue(int newValue) { var c = New<DefenseValueComponent>(L.DefenseValue); c.value = newValue; ReplaceComponent(L.DefenseValue, c); }
    public void RemoveDefenseValue() => RemoveComponent(L.DefenseValue);
    public DefenseValueModifierComponent defenseValueModifier => (DefenseValueModifierComponent)GetComponent(L.DefenseValueModifier);
    public bool hasDefenseValueModifier => HasComponent(L.DefenseValueModifier);
    /// <summary>
    /// Kept apart from DefenseValue; replacing the modifier changes neither DefenseValue nor any
    /// stored FinalDefenseValue.
    /// </summary>
    public void AddDefenseValueModifier(int newModifier) { var c = New<DefenseValueModifierComponent>(L.DefenseValueModifier); c.modifier = newModifier; AddComponent(L.DefenseValueModifier, c); }
    public void ReplaceDefenseValueModifier(int newModifier) { var c = New<DefenseValueModifierComponent>(L.DefenseValueModifier); c.modifier = newModifier; ReplaceComponent(L.DefenseValueModifier, c); }
    public void RemoveDefenseValueModifier() => RemoveComponent(L.DefenseValueModifier);
    public DepthCounterComponent depthCounter => (DepthCounterComponent)GetComponent(L.DepthCounter);
    public bool hasDepthCounter => HasComponent(L.DepthCounter);
    /// <summary>
    /// Read-modify-write is ReplaceDepthCounter(depthCounter.value + 1); the read throws if the
    /// counter was never added, so first use needs AddDepthCounter or a has check.
    /// </summary>
    public void AddDepthCounter(int newValue) { var c = New<DepthCounterComponent>(L.DepthCounter); c.value = newValue; AddComponent(L.DepthCounter, c); }
    public void ReplaceDepthCounter(int newValue) { var c = New<DepthCounterComponent>(L.DepthCounter); c.value = newValue; ReplaceComponent(L.DepthCounter, c); }
    public void RemoveDepthCounter() => RemoveComponent(L.DepthCounter);
    static readonly DestroyedComponent destroyedComponent = new DestroyedComponent();
    /// <summary>
    /// Attaching this tag only adds the Destroyed component. It removes no other component and does
    /// not itself destroy the Entitas entity.
    /// </summary>
    public bool isDestroyed { get => HasComponent(L.Destroyed); set => SetFlag(L.Destroyed, destroyedComponent, value); }
    public DungeonRunDeckComponent dungeonRunDeck => (DungeonRunDeckComponent)GetComponent(L.DungeonRunDeck);
    public bool hasDungeonRunDeck => HasComponent(L.DungeonRunDeck);
    /// <summary>
    /// The run deck is a CardDataID array; an ID may appear several times, since nothing
    /// deduplicates.
    /// </summary>
    public void AddDungeonRunDeck(CardDataID[] newCards) { var c = New<DungeonRunDeckComponent>(L.DungeonRunDeck); c.cards = newCards; AddComponent(L.DungeonRunDeck, c); }
    public void ReplaceDungeonRunDeck(CardDataID[] newCards) { var c = New<DungeonRunDeckComponent>(L.DungeonRunDeck); c.cards = newCards; ReplaceComponent(L.DungeonRunDeck, c); }
    public void RemoveDungeonRunDeck() => RemoveComponent(L.DungeonRunDeck);
    public DungeonRunStatsComponent dungeonRunStats => (DungeonRunStatsComponent)GetComponent(L.DungeonRunStats);
    public bool hasDungeonRunStats => HasComponent(L.DungeonRunStats);
    /// <summary>
    /// Stores the DungeonRunStatsV1 value as passed. Only Add and Replace raise Entitas events for
    /// it; editing the stored value's contents directly raises none.
    /// </summary>
    public void AddDungeonRunStats(DungeonRunStatsV1 newValue) { var c = New<DungeonRunStatsComponent>(L.DungeonRunStats); c.value = newValue; AddComponent(L.DungeonRunStats, c); }
    public void ReplaceDungeonRunStats(DungeonRunStatsV1 newValue) { var c = New<DungeonRunStatsComponent>(L.DungeonRunStats); c.value = newValue; ReplaceComponent(L.DungeonRunStats, c); }
    public void RemoveDungeonRunStats() => RemoveComponent(L.DungeonRunStats);
    public EnemiesDefeatedComponent enemiesDefeated => (EnemiesDefeatedComponent)GetComponent(L.EnemiesDefeated);
    public bool hasEnemiesDefeated => HasComponent(L.EnemiesDefeated);
    /// <summary>
    /// Duplicates are not filtered, so defeating the same card twice and appending each time leaves
    /// that CardDataID twice in the array.
    /// </summary>
    public void AddEnemiesDefeated(CardDataID[] newEnemies) { var c = New<EnemiesDefeatedComponent>(L.EnemiesDefeated); c.enemies = newEnemies; AddComponent(L.EnemiesDefeated, c); }
    public void ReplaceEnemiesDefeated(CardDataID[] newEnemies) { var c = New<EnemiesDefeatedComponent>(L.EnemiesDefeated); c.enemies = newEnemies; ReplaceComponent(L.EnemiesDefeated, c); }
    public void RemoveEnemiesDefeated() => RemoveComponent(L.EnemiesDefeated);
    static readonly EnemyComponent enemyComponent = new EnemyComponent();
    /// <summary>
    /// Enemy tag, independent of isHero; if both setters are called with true, one entity carries
    /// both.
    /// </summary>
    public bool isEnemy { get => HasComponent(L.Enemy); set => SetFlag(L.Enemy, enemyComponent, value); }
    static readonly EtherealComponent etherealComponent = new EtherealComponent();
    /// <summary>
    /// Ethereal tag on its own index, with the same idempotent set and clear as the other tags.
    /// </summary>
    public bool isEthereal { get => HasComponent(L.Ethereal); set => SetFlag(L.Ethereal, etherealComponent, value); }
    public FinalAttackValueComponent finalAttackValue => (FinalAttackValueComponent)GetComponent(L.FinalAttackValue);
    public bool hasFinalAttackValue => HasComponent(L.FinalAttackValue);
    /// <summary>
    /// Same four fields as AttackValue but a separate component, so replacing the final values
    /// leaves the base AttackValue untouched.
    /// </summary>
    public void AddFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<FinalAttackValueComponent>(L.FinalAttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; AddComponent(L.FinalAttackValue, c); }
    public void ReplaceFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<FinalAttackValueComponent>(L.FinalAttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; ReplaceComponent(L.FinalAttackValue, c); }
    public void RemoveFinalAttackValue() => RemoveComponent(L.FinalAttackValue);
    public FinalDefenseValueComponent finalDefenseValue => (FinalDefenseValueComponent)GetComponent(L.FinalDefenseValue);
    public bool hasFinalDefenseValue => HasComponent(L.FinalDefenseValue);
    /// <summary>
    /// Held apart from DefenseValue and its modifier; nothing here derives this value from them.
    /// </summary>
    public void AddFinalDefenseValue(int newValue) { var c = New<FinalDefenseValueComponent>(L.FinalDefenseValue); c.value = newValue; AddComponent(L.FinalDefenseValue, c); }
    public void ReplaceFinalDefenseValue(int newValue) { var c = New<FinalDefenseValueComponent>(L.FinalDefenseValue); c.value = newValue; ReplaceComponent(L.FinalDefenseValue, c); }
    public void RemoveFinalDefenseValue() => RemoveComponent(L.FinalDefenseValue);
    public FinalSpellTargetComponent finalSpellTarget => (FinalSpellTargetComponent)GetComponent(L.FinalSpellTarget);
    public bool hasFinalSpellTarget => HasComponent(L.FinalSpellTarget);
    /// <summary>
    /// Stores the target with quickCast and slowCast; like the attack flags, both may be true at
    /// once.
    /// </summary>
    public void AddFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast) { var c = New<FinalSpellTargetComponent>(L.FinalSpellTarget); c.spellTarget = newSpellTarget; c.quickCast = newQuickCast; c.slowCast = newSlowCast; AddComponent(L.FinalSpellTarget, c); }
    public void ReplaceFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast) { var c = New<FinalSpellTargetComponent>(L.FinalSpellTarget); c.spellTarget = newSpellTarget; c.quickCast = newQuickCast; c.slowCast = newSlowCast; ReplaceComponent(L.FinalSpellTarget, c); }
    public void RemoveFinalSpellTarget() => RemoveComponent(L.FinalSpellTarget);
    public FloorComponent floor => (FloorComponent)GetComponent(L.Floor);
    public bool hasFloor => HasComponent(L.Floor);
    /// <summary>
    /// floor and numFloors are not cross-checked, so ReplaceFloor(5, 3) stores a floor past the
    /// count without complaint.
    /// </summary>
    public void AddFloor(int newFloor, int newNumFloors) { var c = New<FloorComponent>(L.Floor); c.floor = newFloor; c.numFloors = newNumFloors; AddComponent(L.Floor, c); }
    public void ReplaceFloor(int newFloor, int newNumFloors) { var c = New<FloorComponent>(L.Floor); c.floor = newFloor; c.numFloors = newNumFloors; ReplaceComponent(L.Floor, c); }
    public void RemoveFloor() => RemoveComponent(L.Floor);
    public FloorSeedComponent floorSeed => (FloorSeedComponent)GetComponent(L.FloorSeed);
    public bool hasFloorSeed => HasComponent(L.FloorSeed);
    /// <summary>
    /// Any int, including zero or a negative number, is accepted as the seed.
    /// </summary>
    public void AddFloorSeed(int newSeed) { var c = New<FloorSeedComponent>(L.FloorSeed); c.seed = newSeed; AddComponent(L.FloorSeed, c); }
    public void ReplaceFloorSeed(int newSeed) { var c = New<FloorSeedComponent>(L.FloorSeed); c.seed = newSeed; ReplaceComponent(L.FloorSeed, c); }
    public void RemoveFloorSeed() => RemoveComponent(L.FloorSeed);
    public ForcedNextMezzanineNumberComponent forcedNextMezzanineNumber => (ForcedNextMezzanineNumberComponent)GetComponent(L.ForcedNextMezzanineNumber);
    public bool hasForcedNextMezzanineNumber => HasComponent(L.ForcedNextMezzanineNumber);
    /// <summary>
    /// The component's presence says whether a forced number is set at all, a distinction a bare
    /// int field could not express; RemoveForcedNextMezzanineNumber returns the entity to unforced.
    /// </summary>
    public void AddForcedNextMezzanineNumber(int newNextMezzanineNumber) { var c = New<ForcedNextMezzanineNumberComponent>(L.ForcedNextMezzanineNumber); c.nextMezzanineNumber = newNextMezzanineNumber; AddComponent(L.ForcedNextMezzanineNumber, c); }
    public void ReplaceForcedNextMezzanineNumber(int newNextMezzanineNumber) { var c = New<ForcedNextMezzanineNumberComponent>(L.ForcedNextMezzanineNumber); c.nextMezzanineNumber = newNextMezzanineNumber; ReplaceComponent(L.ForcedNextMezzanineNumber, c); }
    public void RemoveForcedNextMezzanineNumber() => RemoveComponent(L.ForcedNextMezzanineNumber);
    public GlobalBuffsComponent globalBuffs => (GlobalBuffsComponent)GetComponent(L.GlobalBuffs);
    public bool hasGlobalBuffs => HasComponent(L.GlobalBuffs);
    /// <summary>
    /// The buff array is stored as passed; adding a buff needs a new, longer array and
    /// ReplaceGlobalBuffs, since AddGlobalBuffs throws once buffs exist.
    /// </summary>
    public void AddGlobalBuffs(IBuff[] newBuffs) { var c = New<GlobalBuffsComponent>(L.GlobalBuffs); c.Buffs = newBuffs; AddComponent(L.GlobalBuffs, c); }
    public void ReplaceGlobalBuffs(IBuff[] newBuffs) { var c = New<GlobalBuffsComponent>(L.GlobalBuffs); c.Buffs = newBuffs; ReplaceComponent(L.GlobalBuffs, c); }
    public void RemoveGlobalBuffs() => RemoveComponent(L.GlobalBuffs);
    public HealthComponent health => (HealthComponent)GetComponent(L.Health);
    public bool hasHealth => HasComponent(L.Health);
    /// <summary>
    /// value and max are stored without clamping. ReplaceHealth(12, 10) keeps 12 above the max, and
    /// a value of 0 or below still leaves hasHealth true.
    /// </summary>
    public void AddHealth(int newValue, int newMax) { var c = New<HealthComponent>(L.Health); c.value = newValue; c.max = newMax; AddComponent(L.Health, c); }
    public void ReplaceHealth(int newValue, int newMax) { var c = New<HealthComponent>(L.Health); c.value = newValue; c.max = newMax; ReplaceComponent(L.Health, c); }
    public void RemoveHealth() => RemoveComponent(L.Health);
    static readonly HeroComponent heroComponent = new HeroComponent();
    /// <summary>
    /// Hero tag; its presence is all it records.
    /// </summary>
    public bool isHero { get => HasComponent(L.Hero); set => SetFlag(L.Hero, heroComponent, value); }
    public HeroRoomStateComponent heroRoomState => (HeroRoomStateComponent)GetComponent(L.HeroRoomState);
    public bool hasHeroRoomState => HasComponent(L.HeroRoomState);
    /// <summary>
    /// Stores one HeroRoomState value; replacing it with an equal state still fires the replaced
    /// event.
    /// </summary>
    public void AddHeroRoomState(HeroRoomState newState) { var c = New<HeroRoomStateComponent>(L.HeroRoomState); c.state = newState; AddComponent(L.HeroRoomState, c); }
    public void ReplaceHeroRoomState(HeroRoomState newState) { var c = New<HeroRoomStateComponent>(L.HeroRoomState); c.state = newState; ReplaceComponent(L.HeroRoomState, c); }
    public void RemoveHeroRoomState() => RemoveComponent(L.HeroRoomState);
    public IDComponent iD => (IDComponent)GetComponent(L.ID);
    public bool hasID => HasComponent(L.ID);
    /// <summary>
    /// AddID throws on a second call, so an entity gets its ID once unless ReplaceID deliberately
    /// overwrites it.
    /// </summary>
    public void AddID(EntityID newValue) { var c = New<IDComponent>(L.ID); c.value = newValue; AddComponent(L.ID, c); }
    public void ReplaceID(EntityID newValue) { var c = New<IDComponent>(L.ID); c.value = newValue; ReplaceComponent(L.ID, c); }
    public void RemoveID() => RemoveComponent(L.ID);
    /// <summary>
    /// First of twelve ImmunityTo tags, each with its own shared fallback instance and index. They
    /// are fully independent: setting one leaves the other eleven and hasBossImmunity unchanged.
    /// </summary>
    static readonly ImmunityToAurasComponent immunityToAurasComponent = new ImmunityToAurasComponent();
    public bool hasImmunityToAuras { get => HasComponent(L.ImmunityToAuras); set => SetFlag(L.ImmunityToAuras, immunityToAurasComponent, value); }
    static readonly ImmunityToFallingComponent immunityToFallingComponent = new ImmunityToFallingComponent();
    public bool hasImmunityToFalling { get => HasComponent(L.ImmunityToFalling); set => SetFlag(L.ImmunityToFalling, immunityToFallingComponent, value); }
    static readonly ImmunityToFireComponent immunityToFireComponent = new ImmunityToFireComponent();
    public bool hasImmunityToFire { get => HasComponent(L.ImmunityToFire); set => SetFlag(L.ImmunityToFire, immunityToFireComponent, value); }
    static readonly ImmunityToHolyComponent immunityToHolyComponent = new ImmunityToHolyComponent();
    public bool hasImmunityToHoly { get => HasComponent(L.ImmunityToHoly); set => SetFlag(L.ImmunityToHoly, immunityToHolyComponent, value); }
    static readonly ImmunityToLightningComponent immunityToLightningComponent = new ImmunityToLightningComponent();
    public bool hasImmunityToLightning { get => HasComponent(L.ImmunityToLightning); set => SetFlag(L.ImmunityToLightning, immunityToLightningComponent, value); }
    static readonly ImmunityToPoisonComponent immunityToPoisonComponent = new ImmunityToPoisonComponent();
    public bool hasImmunityToPoison { get => HasComponent(L.ImmunityToPoison); set => SetFlag(L.ImmunityToPoison, immunityToPoisonComponent, value); }
    static readonly ImmunityToPushComponent immunityToPushComponent = new ImmunityToPushComponent();
    public bool hasImmunityToPush { get => HasComponent(L.ImmunityToPush); set => SetFlag(L.ImmunityToPush, immunityToPushComponent, value); }
    static readonly ImmunityToScrollsComponent immunityToScrollsComponent = new ImmunityToScrollsComponent();
    public bool hasImmunityToScrolls { get => HasComponent(L.ImmunityToScrolls); set => SetFlag(L.ImmunityToScrolls, immunityToScrollsComponent, value); }
    static readonly ImmunityToSleepComponent immunityToSleepComponent = new ImmunityToSleepComponent();
    public bool hasImmunityToSleep { get => HasComponent(L.ImmunityToSleep); set => SetFlag(L.ImmunityToSleep, immunityToSleepComponent, value); }
    static readonly ImmunityToSpellsComponent immunityToSpellsComponent = new ImmunityToSpellsComponent();
    public bool hasImmunityToSpells { get => HasComponent(L.ImmunityToSpells); set => SetFlag(L.ImmunityToSpells, immunityToSpellsComponent, value); }
    static readonly ImmunityToTrinketsComponent immunityToTrinketsComponent = new ImmunityToTrinketsComponent();
    public bool hasImmunityToTrinkets { get => HasComponent(L.ImmunityToTrinkets); set => SetFlag(L.ImmunityToTrinkets, immunityToTrinketsComponent, value); }
    /// <summary>
    /// Last of the ImmunityTo tags; like the rest, it is a plain presence flag read and written
    /// through SetFlag.
    /// </summary>
    static readonly ImmunityToWeaponAttacksComponent immunityToWeaponAttacksComponent = new ImmunityToWeaponAttacksComponent();
    public bool hasImmunityToWeaponAttacks { get => HasComponent(L.ImmunityToWeaponAttacks); set => SetFlag(L.ImmunityToWeaponAttacks, immunityToWeaponAttacksComponent, value); }
    public IngameTickComponent ingameTick => (IngameTickComponent)GetComponent(L.IngameTick);
    public bool hasIngameTick => HasComponent(L.IngameTick);
    /// <summary>
    /// The tick is a long, unlike the int counters around it, so it holds values past int.MaxValue.
    /// </summary>
    public void AddIngameTick(long newTick) { var c = New<IngameTickComponent>(L.IngameTick); c.tick = newTick; AddComponent(L.IngameTick, c); }
    public void ReplaceIngameTick(long newTick) { var c = New<IngameTickComponent>(L.IngameTick); c.tick = newTick; ReplaceComponent(L.IngameTick, c); }
    public void RemoveIngameTick() => RemoveComponent(L.IngameTick);
    public InscriptionComponent inscription => (InscriptionComponent)GetComponent(L.Inscription);
    public bool hasInscription => HasComponent(L.Inscription);
    /// <summary>
    /// Stores the text as passed; an empty string still counts as hasInscription true.
    /// </summary>
    public void AddInscription(string newText) { var c = New<InscriptionComponent>(L.Inscription); c.text = newText; AddComponent(L.Inscription, c); }
    public void ReplaceInscription(string newText) { var c = New<InscriptionComponent>(L.Inscription); c.text = newText; ReplaceComponent(L.Inscription, c); }
    public void RemoveInscription() => RemoveComponent(L.Inscription);
    public LineOfSight8DirectionViaComponent lineOfSight8DirectionVia => (LineOfSight8DirectionViaComponent)GetComponent(L.LineOfSight8DirectionVia);
    public bool hasLineOfSight8DirectionVia => HasComponent(L.LineOfSight8DirectionVia);
    /// <summary>
    /// Same two-path shape as Approachable8Neighbor but on its own index, so the two path sets are
    /// stored and cleared independently.
    /// </summary>
    public void AddLineOfSight8DirectionVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSight8DirectionViaComponent>(L.LineOfSight8DirectionVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.LineOfSight8DirectionVia, c); }
    public void ReplaceLineOfSight8DirectionVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSight8DirectionViaComponent>(L.LineOfSight8DirectionVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.LineOfSight8DirectionVia, c); }
    public void RemoveLineOfSight8DirectionVia() => RemoveComponent(L.LineOfSight8DirectionVia);
    public LineOfSightViaComponent lineOfSightVia => (LineOfSightViaComponent)GetComponent(L.LineOfSightVia);
    public bool hasLineOfSightVia => HasComponent(L.LineOfSightVia);
    /// <summary>
    /// A separate index from LineOfSight8DirectionVia, so an entity can hold both line-of-sight
    /// components at once with different paths.
    /// </summary>
    public void AddLineOfSightVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSightViaComponent>(L.LineOfSightVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.LineOfSightVia, c); }
    public void ReplaceLineOfSightVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSightViaComponent>(L.LineOfSightVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.LineOfSightVia, c); }
    public void RemoveLineOfSightVia() => RemoveComponent(L.LineOfSightVia);
    public LootDropComponent lootDrop => (LootDropComponent)GetComponent(L.LootDrop);
    public bool hasLootDrop => HasComponent(L.LootDrop);
    /// <summary>
    /// The three loot fields are written together; seedOffset is an unchecked int, and isTrinket
    /// and canContainSealOfFate may take any combination.
    /// </summary>
    public void AddLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate) { var c = New<LootDropComponent>(L.LootDrop); c.isTrinket = newIsTrinket; c.seedOffset = newSeedOffset; c.canContainSealOfFate = newCanContainSealOfFate; AddComponent(L.LootDrop, c); }
    public void ReplaceLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate) { var c = New<LootDropComponent>(L.LootDrop); c.isTrinket = newIsTrinket; c.seedOffset = newSeedOffset; c.canContainSealOfFate = newCanContainSealOfFate; ReplaceComponent(L.LootDrop, c); }
    public void RemoveLootDrop() => RemoveComponent(L.LootDrop);
    public MapLocationComponent mapLocation => (MapLocationComponent)GetComponent(L.MapLocation);
    public bool hasMapLocation => HasComponent(L.MapLocation);
    /// <summary>
    /// Two plain ints, independent of BoardLocation; moving on the board does not update the map
    /// location or the other way round.
    /// </summary>
    public void AddMapLocation(int newX, int newY) { var c = New<MapLocationComponent>(L.MapLocation); c.x = newX; c.y = newY; AddComponent(L.MapLocation, c); }
    public void ReplaceMapLocation(int newX, int newY) { var c = New<MapLocationComponent>(L.MapLocation); c.x = newX; c.y = newY; ReplaceComponent(L.MapLocation, c); }
    public void RemoveMapLocation() => RemoveComponent(L.MapLocation);
    static readonly MovedThisTurnComponent movedThisTurnComponent = new MovedThisTurnComponent();
    /// <summary>
    /// Per-turn movement tag; like the other ThisTurn flags, it stays set until someone writes
    /// false.
    /// </summary>
    public bool isMovedThisTurn { get => HasComponent(L.MovedThisTurn); set => SetFlag(L.MovedThisTurn, movedThisTurnComponent, value); }
    public NumBacktracksComponent numBacktracks => (NumBacktracksComponent)GetComponent(L.NumBacktracks);
    public bool hasNumBacktracks => HasComponent(L.NumBacktracks);
    /// <summary>
    /// The backtrack count is an unchecked int; incrementing it is
    /// ReplaceNumBacktracks(numBacktracks.num + 1) after the component exists.
    /// </summary>
    public void AddNumBacktracks(int newNum) { var c = New<NumBacktracksComponent>(L.NumBacktracks); c.num = newNum; AddComponent(L.NumBacktracks, c); }
    public void ReplaceNumBacktracks(int newNum) { var c = New<NumBacktracksComponent>(L.NumBacktracks); c.num = newNum; ReplaceComponent(L.NumBacktracks, c); }
    public void RemoveNumBacktracks() => RemoveComponent(L.NumBacktracks);
    static readonly OnMezzanineComponent onMezzanineComponent = new OnMezzanineComponent();
    /// <summary>
    /// Mezzanine tag, stored separately from ForcedNextMezzanineNumber; setting one has no effect
    /// on the other.
    /// </summary>
    public bool isOnMezzanine { get => HasComponent(L.OnMezzanine); set => SetFlag(L.OnMezzanine, onMezzanineComponent, value); }
    static readonly OnSaleComponent onSaleComponent = new OnSaleComponent();
    /// <summary>
    /// Sale tag; presence alone marks the entity, with no price stored here.
    /// </summary>
    public bool isOnSale { get => HasComponent(L.OnSale); set => SetFlag(L.OnSale, onSaleComponent, value); }
    static readonly OriginRelevantComponent originRelevantComponent = new OriginRelevantComponent();
    /// <summary>
    /// OriginRelevant tag, set and cleared idempotently like the others.
    /// </summary>
    public bool isOriginRelevant { get => HasComponent(L.OriginRelevant); set => SetFlag(L.OriginRelevant, originRelevantComponent, value); }
    public PoisonComponent poison => (PoisonComponent)GetComponent(L.Poison);
    public bool hasPoison => HasComponent(L.Poison);
    /// <summary>
    /// No bounds check. A zero amount keeps the component attached, so zero poison and no Poison
    /// component are different states to hasPoison.
    /// </summary>
    public void AddPoison(int newValue) { var c = New<PoisonComponent>(L.Poison); c.value = newValue; AddComponent(L.Poison, c); }
    public void ReplacePoison(int newValue) { var c = New<PoisonComponent>(L.Poison); c.value = newValue; ReplaceComponent(L.Poison, c); }
    public void RemovePoison() => RemoveComponent(L.Poison);
    public PreviousBoardLocationComponent previousBoardLocation => (PreviousBoardLocationComponent)GetComponent(L.PreviousBoardLocation);
    public bool hasPreviousBoardLocation => HasComponent(L.PreviousBoardLocation);
    /// <summary>
    /// Written independently of BoardLocation; nothing here copies the current location into it.
    /// </summary>
    public void AddPreviousBoardLocation(BoardLocation newLocation) { var c = New<PreviousBoardLocationComponent>(L.PreviousBoardLocation); c.location = newLocation; AddComponent(L.PreviousBoardLocation, c); }
    public void ReplacePreviousBoardLocation(BoardLocation newLocation) { var c = New<PreviousBoardLocationComponent>(L.PreviousBoardLocation); c.location = newLocation; ReplaceComponent(L.PreviousBoardLocation, c); }
    public void RemovePreviousBoardLocation() => RemoveComponent(L.PreviousBoardLocation);
    public QuestDetailsComponent questDetails => (QuestDetailsComponent)GetComponent(L.QuestDetails);
    public bool hasQuestDetails => HasComponent(L.QuestDetails);
    /// <summary>
    /// Stores the IQuestDetails as passed; TalkToQuestGiver holds its own separate reference of the
    /// same type.
    /// </summary>
    public void AddQuestDetails(IQuestDetails newDetails) { var c = New<QuestDetailsComponent>(L.QuestDetails); c.details = newDetails; AddComponent(L.QuestDetails, c); }
    public void ReplaceQuestDetails(IQuestDetails newDetails) { var c = New<QuestDetailsComponent>(L.QuestDetails); c.details = newDetails; ReplaceComponent(L.QuestDetails, c); }
    public void RemoveQuestDetails() => RemoveComponent(L.QuestDetails);
    public QuestIDComponent questID => (QuestIDComponent)GetComponent(L.QuestID);
    public bool hasQuestID => HasComponent(L.QuestID);
    /// <summary>
    /// The quest ID string is stored unchecked, including null or empty.
    /// </summary>
    public void AddQuestID(string newQuestID) { var c = New<QuestIDComponent>(L.QuestID); c.questID = newQuestID; AddComponent(L.QuestID, c); }
    public void ReplaceQuestID(string newQuestID) { var c = New<QuestIDComponent>(L.QuestID); c.questID = newQuestID; ReplaceComponent(L.QuestID, c); }
    public void RemoveQuestID() => RemoveComponent(L.QuestID);
    public QuestStateComponent questState => (QuestStateComponent)GetComponent(L.QuestState);
    public bool hasQuestState => HasComponent(L.QuestState);
    /// <summary>
    /// Completed and failed lists are separate arrays with no check that a quest appears in only
    /// one. Recording a new completion means a new array through ReplaceQuestState.
    /// </summary>
    public void AddQuestState(string[] newCompletedQuests, string[] newFailedQuests) { var c = New<QuestStateComponent>(L.QuestState); c.completedQuests = newCompletedQuests; c.failedQuests = newFailedQuests; AddComponent(L.QuestState, c); }
    public void ReplaceQuestState(string[] newCompletedQuests, string[] newFailedQuests) { var c = New<QuestStateComponent>(L.QuestState); c.completedQuests = newCompletedQuests; c.failedQuests = newFailedQuests; ReplaceComponent(L.QuestState, c); }
    public void RemoveQuestState() => RemoveComponent(L.QuestState);
    static readonly QuickTurnComponent quickTurnComponent = new QuickTurnComponent();
    /// <summary>
    /// Quick-turn tag on its own index.
    /// </summary>
    public bool isQuickTurn { get => HasComponent(L.QuickTurn); set => SetFlag(L.QuickTurn, quickTurnComponent, value); }
    public ReachableViaComponent reachableVia => (ReachableViaComponent)GetComponent(L.ReachableVia);
    public bool hasReachableVia => HasComponent(L.ReachableVia);
    /// <summary>
    /// Four independent path arrays, two for reaching onto the target and two for a 4-neighbour
    /// approach, each in unsmoothed and smoothed form. All four are overwritten together by every
    /// Add or Replace.
    /// </summary>
    public void AddReachableVia(Base.Board.BoardLocation[] newUnsmoothedOnTargetPath, Base.Board.BoardLocation[] newSmoothedOnTargetPath, Base.Board.BoardLocation[] newUnsmoothed4NeighborPath, Base.Board.BoardLocation[] newSmoothed4NeighborPath) { var c = New<ReachableViaComponent>(L.ReachableVia); c.unsmoothedOnTargetPath = newUnsmoothedOnTargetPath; c.smoothedOnTargetPath = newSmoothedOnTargetPath; c.unsmoothed4NeighborPath = newUnsmoothed4NeighborPath; c.smoothed4NeighborPath = newSmoothed4NeighborPath; AddComponent(L.ReachableVia, c); }
    public void ReplaceReachableVia(Base.Board.BoardLocation[] newUnsmoothedOnTargetPath, Base.Board.BoardLocation[] newSmoothedOnTargetPath, Base.Board.BoardLocation[] newUnsmoothed4NeighborPath, Base.Board.BoardLocation[] newSmoothed4NeighborPath) { var c = New<ReachableViaComponent>(L.ReachableVia); c.unsmoothedOnTargetPath = newUnsmoothedOnTargetPath; c.smoothedOnTargetPath = newSmoothedOnTargetPath; c.unsmoothed4NeighborPath = newUnsmoothed4NeighborPath; c.smoothed4NeighborPath = newSmoothed4NeighborPath; ReplaceComponent(L.ReachableVia, c); }
    public void RemoveReachableVia() => RemoveComponent(L.ReachableVia);
    public RoomClearedComponent roomCleared => (RoomClearedComponent)GetComponent(L.RoomCleared);
    public bool hasRoomCleared => HasComponent(L.RoomCleared);
    /// <summary>
    /// The cleared room number is stored apart from RoomComponent.room, and nothing checks that
    /// they match.
    /// </summary>
    public void AddRoomCleared(int newRoom) { var c = New<RoomClearedComponent>(L.RoomCleared); c.room = newRoom; AddComponent(L.RoomCleared, c); }
    public void ReplaceRoomCleared(int newRoom) { var c = New<RoomClearedComponent>(L.RoomCleared); c.room = newRoom; ReplaceComponent(L.RoomCleared, c); }
    public void RemoveRoomCleared() => RemoveComponent(L.RoomCleared);
    public RoomComponent room => (RoomComponent)GetComponent(L.Room);
    public bool hasRoom => HasComponent(L.Room);
    /// <summary>
    /// room, numRooms and isBossRoom are written together without validation, so room may exceed
    /// numRooms.
    /// </summary>
    public void AddRoom(int newRoom, int newNumRooms, bool newIsBossRoom) { var c = New<RoomComponent>(L.Room); c.room = newRoom; c.numRooms = newNumRooms; c.isBossRoom = newIsBossRoom; AddComponent(L.Room, c); }
    public void ReplaceRoom(int newRoom, int newNumRooms, bool newIsBossRoom) { var c = New<RoomComponent>(L.Room); c.room = newRoom; c.numRooms = newNumRooms; c.isBossRoom = newIsBossRoom; ReplaceComponent(L.Room, c); }
    public void RemoveRoom() => RemoveComponent(L.Room);
    public RoomStatsComponent roomStats => (RoomStatsComponent)GetComponent(L.RoomStats);
    public bool hasRoomStats => HasComponent(L.RoomStats);
    /// <summary>
    /// Three counts stored as given; replacing any one needs all three passed again, since Replace
    /// builds a whole new component.
    /// </summary>
    public void AddRoomStats(int newNumProps, int newNumDungeon, int newNumHero) { var c = New<RoomStatsComponent>(L.RoomStats); c.numProps = newNumProps; c.numDungeon = newNumDungeon; c.numHero = newNumHero; AddComponent(L.RoomStats, c); }
    public void ReplaceRoomStats(int newNumProps, int newNumDungeon, int newNumHero) { var c = New<RoomStatsComponent>(L.RoomStats); c.numProps = newNumProps; c.numDungeon = newNumDungeon; c.numHero = newNumHero; ReplaceComponent(L.RoomStats, c); }
    public void RemoveRoomStats() => RemoveComponent(L.RoomStats);
    public RunAccessibilityOptionsComponent runAccessibilityOptions => (RunAccessibilityOptionsComponent)GetComponent(L.RunAccessibilityOptions);
    public bool hasRunAccessibilityOptions => HasComponent(L.RunAccessibilityOptions);
    /// <summary>
    /// Stores the RunAccessibilityOptions value as passed under the short field name ao.
    /// </summary>
    public void AddRunAccessibilityOptions(RunAccessibilityOptions newAo) { var c = New<RunAccessibilityOptionsComponent>(L.RunAccessibilityOptions); c.ao = newAo; AddComponent(L.RunAccessibilityOptions, c); }
    public void ReplaceRunAccessibilityOptions(RunAccessibilityOptions newAo) { var c = New<RunAccessibilityOptionsComponent>(L.RunAccessibilityOptions); c.ao = newAo; ReplaceComponent(L.RunAccessibilityOptions, c); }
    public void RemoveRunAccessibilityOptions() => RemoveComponent(L.RunAccessibilityOptions);
    public RunDifficultyComponent runDifficulty => (RunDifficultyComponent)GetComponent(L.RunDifficulty);
    public bool hasRunDifficulty => HasComponent(L.RunDifficulty);
    /// <summary>
    /// Difficulty is one unchecked int.
    /// </summary>
    public void AddRunDifficulty(int newDifficulty) { var c = New<RunDifficultyComponent>(L.RunDifficulty); c.difficulty = newDifficulty; AddComponent(L.RunDifficulty, c); }
    public void ReplaceRunDifficulty(int newDifficulty) { var c = New<RunDifficultyComponent>(L.RunDifficulty); c.difficulty = newDifficulty; ReplaceComponent(L.RunDifficulty, c); }
    public void RemoveRunDifficulty() => RemoveComponent(L.RunDifficulty);
    /// <summary>
    /// Throws through GetComponent when no listener component exists; the single-listener add below
    /// checks hasSimActionDataListener first for exactly that reason.
    /// </summary>
    public SimActionDataListenerComponent simActionDataListener => (SimActionDataListenerComponent)GetComponent(L.SimActionDataListener);
    public bool hasSimActionDataListener => HasComponent(L.SimActionDataListener);
    /// <summary>
    /// Attaches the caller's own list object, so later single-listener adds append into that same
    /// list. A bare null argument does not compile here, because it converts equally to this
    /// overload and the single-listener one.
    /// </summary>
    public void AddSimActionDataListener(List<ISimActionDataListener> newValue) { var c = New<SimActionDataListenerComponent>(L.SimActionDataListener); c.value = newValue; AddComponent(L.SimActionDataListener, c); }
    /// <summary>
    /// Passing a null list stores null with the component present; a later single-listener add
    /// would then find has true and call Add on null, throwing NullReferenceException.
    /// </summary>
    public void ReplaceSimActionDataListener(List<ISimActionDataListener> newValue) { var c = New<SimActionDataListenerComponent>(L.SimActionDataListener); c.value = newValue; ReplaceComponent(L.SimActionDataListener, c); }
    public void RemoveSimActionDataListener() => RemoveComponent(L.SimActionDataListener);
    /// <summary>
    /// Appends one listener, creating the list on first use. It calls Replace rather than Add,
    /// because Replace adds the component when missing and replaces it when present. Example: no
    /// component gives list [a] and the component is added; adding b gives [a, b] and raises a
    /// replaced event.
    /// </summary>
    public void AddSimActionDataListener(ISimActionDataListener value) { var listeners = hasSimActionDataListener ? simActionDataListener.value : new List<ISimActionDataListener>(); listeners.Add(value); ReplaceSimActionDataListener(listeners); }
    /// <summary>
    /// Reads the list first, so it throws when the component is absent. List.Remove drops only the
    /// first matching entry and ignores one that is not there. With forceRemoval true an emptied
    /// list removes the whole component; otherwise the list is reattached through Replace. Example:
    /// [a, b] minus a leaves [b]; minus b then removes the component.
    /// </summary>
    public void RemoveSimActionDataListener(ISimActionDataListener value, bool forceRemoval = true) { var listeners = simActionDataListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimActionDataListener(); else ReplaceSimActionDataListener(listeners); }
    public SimAnyRoomClearedListenerComponent simAnyRoomClearedListener => (SimAnyRoomClearedListenerComponent)GetComponent(L.SimAnyRoomClearedListener);
    public bool hasSimAnyRoomClearedListener => HasComponent(L.SimAnyRoomClearedListener);
    public void AddSimAnyRoomClearedListener(List<ISimAnyRoomClearedListener> newValue) { var c = New<SimAnyRoomClearedListenerComponent>(L.SimAnyRoomClearedListener); c.value = newValue; AddComponent(L.SimAnyRoomClearedListener, c); }
    public void ReplaceSimAnyRoomClearedListener(List<ISimAnyRoomClearedListener> newValue) { var c = New<SimAnyRoomClearedListenerComponent>(L.SimAnyRoomClearedListener); c.value = newValue; ReplaceComponent(L.SimAnyRoomClearedListener, c); }
    public void RemoveSimAnyRoomClearedListener() => RemoveComponent(L.SimAnyRoomClearedListener);
    /// <summary>
    /// On first use a brand-new list is created; listeners held by an earlier component that was
    /// since removed are not restored.
    /// </summary>
    public void AddSimAnyRoomClearedListener(ISimAnyRoomClearedListener value) { var listeners = hasSimAnyRoomClearedListener ? simAnyRoomClearedListener.value : new List<ISimAnyRoomClearedListener>(); listeners.Add(value); ReplaceSimAnyRoomClearedListener(listeners); }
    /// <summary>
    /// With forceRemoval false the component survives with zero listeners: removing the last one
    /// leaves an empty list attached, hasSimAnyRoomClearedListener stays true, and later adds reuse
    /// that list.
    /// </summary>
    public void RemoveSimAnyRoomClearedListener(ISimAnyRoomClearedListener value, bool forceRemoval = true) { var listeners = simAnyRoomClearedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimAnyRoomClearedListener(); else ReplaceSimAnyRoomClearedListener(listeners); }
    public SimAttackValueListenerComponent simAttackValueListener => (SimAttackValueListenerComponent)GetComponent(L.SimAttackValueListener);
    public bool hasSimAttackValueListener => HasComponent(L.SimAttackValueListener);
    public void AddSimAttackValueListener(List<ISimAttackValueListener> newValue) { var c = New<SimAttackValueListenerComponent>(L.SimAttackValueListener); c.value = newValue; AddComponent(L.SimAttackValueListener, c); }
    public void ReplaceSimAttackValueListener(List<ISimAttackValueListener> newValue) { var c = New<SimAttackValueListenerComponent>(L.SimAttackValueListener); c.value = newValue; ReplaceComponent(L.SimAttackValueListener, c); }
    public void RemoveSimAttackValueListener() => RemoveComponent(L.SimAttackValueListener);
    /// <summary>
    /// Adding the same listener twice yields [a, a], and one removal call leaves [a], so subscribe
    /// and unsubscribe calls must stay paired.
    /// </summary>
    public void AddSimAttackValueListener(ISimAttackValueListener value) { var listeners = hasSimAttackValueListener ? simAttackValueListener.value : new List<ISimAttackValueListener>(); listeners.Add(value); ReplaceSimAttackValueListener(listeners); }
    /// <summary>
    /// Removing a listener that was never added still ends in Replace, or in Remove if the list is
    /// empty and forceRemoval is true, so an event fires even though no listener changed.
    /// </summary>
    public void RemoveSimAttackValueListener(ISimAttackValueListener value, bool forceRemoval = true) { var listeners = simAttackValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimAttackValueListener(); else ReplaceSimAttackValueListener(listeners); }
    public SimAttackValueModifierListenerComponent simAttackValueModifierListener => (SimAttackValueModifierListenerComponent)GetComponent(L.SimAttackValueModifierListener);
    public bool hasSimAttackValueModifierListener => HasComponent(L.SimAttackValueModifierListener);
    public void AddSimAttackValueModifierListener(List<ISimAttackValueModifierListener> newValue) { var c = New<SimAttackValueModifierListenerComponent>(L.SimAttackValueModifierListener); c.value = newValue; AddComponent(L.SimAttackValueModifierListener, c); }
    public void ReplaceSimAttackValueModifierListener(List<ISimAttackValueModifierListener> newValue) { var c = New<SimAttackValueModifierListenerComponent>(L.SimAttackValueModifierListener); c.value = newValue; ReplaceComponent(L.SimAttackValueModifierListener, c); }
    public void RemoveSimAttackValueModifierListener() => RemoveComponent(L.SimAttackValueModifierListener);
    /// <summary>
    /// The list is mutated before Replace runs, so code already holding
    /// simAttackValueModifierListener.value sees the new listener at once, before any replaced
    /// event.
    /// </summary>
    public void AddSimAttackValueModifierListener(ISimAttackValueModifierListener value) { var listeners = hasSimAttackValueModifierListener ? simAttackValueModifierListener.value : new List<ISimAttackValueModifierListener>(); listeners.Add(value); ReplaceSimAttackValueModifierListener(listeners); }
    /// <summary>
    /// List.Remove finds the match through the listener's Equals, so a listener type that overrides
    /// Equals can remove a different but equal instance.
    /// </summary>
    public void RemoveSimAttackValueModifierListener(ISimAttackValueModifierListener value, bool forceRemoval = true) { var listeners = simAttackValueModifierListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimAttackValueModifierListener(); else ReplaceSimAttackValueModifierListener(listeners); }
    public SimBoardLocationListenerComponent simBoardLocationListener => (SimBoardLocationListenerComponent)GetComponent(L.SimBoardLocationListener);
    public bool hasSimBoardLocationListener => HasComponent(L.SimBoardLocationListener);
    public void AddSimBoardLocationListener(List<ISimBoardLocationListener> newValue) { var c = New<SimBoardLocationListenerComponent>(L.SimBoardLocationListener); c.value = newValue; AddComponent(L.SimBoardLocationListener, c); }
    public void ReplaceSimBoardLocationListener(List<ISimBoardLocationListener> newValue) { var c = New<SimBoardLocationListenerComponent>(L.SimBoardLocationListener); c.value = newValue; ReplaceComponent(L.SimBoardLocationListener, c); }
    public void RemoveSimBoardLocationListener() => RemoveComponent(L.SimBoardLocationListener);
    /// <summary>
    /// The list is changed in place, so this must not run while a foreach over
    /// simBoardLocationListener.value is in progress; List&lt;T&gt; would throw
    /// InvalidOperationException on that loop's next step.
    /// </summary>
    public void AddSimBoardLocationListener(ISimBoardLocationListener value) { var listeners = hasSimBoardLocationListener ? simBoardLocationListener.value : new List<ISimBoardLocationListener>(); listeners.Add(value); ReplaceSimBoardLocationListener(listeners); }
    /// <summary>
    /// The same in-place rule holds for removal: unsubscribing from inside a foreach over this list
    /// makes List&lt;T&gt; throw on that loop's next step.
    /// </summary>
    public void RemoveSimBoardLocationListener(ISimBoardLocationListener value, bool forceRemoval = true) { var listeners = simBoardLocationListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimBoardLocationListener(); else ReplaceSimBoardLocationListener(listeners); }
    public SimCardActiveListenerComponent simCardActiveListener => (SimCardActiveListenerComponent)GetComponent(L.SimCardActiveListener);
    public bool hasSimCardActiveListener => HasComponent(L.SimCardActiveListener);
    public void AddSimCardActiveListener(List<ISimCardActiveListener> newValue) { var c = New<SimCardActiveListenerComponent>(L.SimCardActiveListener); c.value = newValue; AddComponent(L.SimCardActiveListener, c); }
    public void ReplaceSimCardActiveListener(List<ISimCardActiveListener> newValue) { var c = New<SimCardActiveListenerComponent>(L.SimCardActiveListener); c.value = newValue; ReplaceComponent(L.SimCardActiveListener, c); }
    public void RemoveSimCardActiveListener() => RemoveComponent(L.SimCardActiveListener);
    /// <summary>
    /// Order in the list is subscription order, because List.Add always appends at the end.
    /// </summary>
    public void AddSimCardActiveListener(ISimCardActiveListener value) { var listeners = hasSimCardActiveListener ? simCardActiveListener.value : new List<ISimCardActiveListener>(); listeners.Add(value); ReplaceSimCardActiveListener(listeners); }
    /// <summary>
    /// Once RemoveSimCardActiveListener() has dropped the component, calling this overload throws
    /// on the getter, since nothing checks has first.
    /// </summary>
    public void RemoveSimCardActiveListener(ISimCardActiveListener value, bool forceRemoval = true) { var listeners = simCardActiveListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCardActiveListener(); else ReplaceSimCardActiveListener(listeners); }
    public SimCardActiveRemovedListenerComponent simCardActiveRemovedListener => (SimCardActiveRemovedListenerComponent)GetComponent(L.SimCardActiveRemovedListener);
    public bool hasSimCardActiveRemovedListener => HasComponent(L.SimCardActiveRemovedListener);
    public void AddSimCardActiveRemovedListener(List<ISimCardActiveRemovedListener> newValue) { var c = New<SimCardActiveRemovedListenerComponent>(L.SimCardActiveRemovedListener); c.value = newValue; AddComponent(L.SimCardActiveRemovedListener, c); }
    public void ReplaceSimCardActiveRemovedListener(List<ISimCardActiveRemovedListener> newValue) { var c = New<SimCardActiveRemovedListenerComponent>(L.SimCardActiveRemovedListener); c.value = newValue; ReplaceComponent(L.SimCardActiveRemovedListener, c); }
    public void RemoveSimCardActiveRemovedListener() => RemoveComponent(L.SimCardActiveRemovedListener);
    /// <summary>
    /// Replace hands the same list to a new component; the old component goes to the pool still
    /// pointing at it until New reuses that instance and overwrites value.
    /// </summary>
    public void AddSimCardActiveRemovedListener(ISimCardActiveRemovedListener value) { var listeners = hasSimCardActiveRemovedListener ? simCardActiveRemovedListener.value : new List<ISimCardActiveRemovedListener>(); listeners.Add(value); ReplaceSimCardActiveRemovedListener(listeners); }
    public void RemoveSimCardActiveRemovedListener(ISimCardActiveRemovedListener value, bool forceRemoval = true) { var listeners = simCardActiveRemovedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCardActiveRemovedListener(); else ReplaceSimCardActiveRemovedListener(listeners); }
    public SimCardAreaListenerComponent simCardAreaListener => (SimCardAreaListenerComponent)GetComponent(L.SimCardAreaListener);
    public bool hasSimCardAreaListener => HasComponent(L.SimCardAreaListener);
    /// <summary>
    /// A list attached here stays shared with the caller, so the caller's later Add or Remove on it
    /// changes the subscribers without any Entitas event.
    /// </summary>
    public void AddSimCardAreaListener(List<ISimCardAreaListener> newValue) { var c = New<SimCardAreaListenerComponent>(L.SimCardAreaListener); c.value = newValue; AddComponent(L.SimCardAreaListener, c); }
    public void ReplaceSimCardAreaListener(List<ISimCardAreaListener> newValue) { var c = New<SimCardAreaListenerComponent>(L.SimCardAreaListener); c.value = newValue; ReplaceComponent(L.SimCardAreaListener, c); }
    public void RemoveSimCardAreaListener() => RemoveComponent(L.SimCardAreaListener);
    public void AddSimCardAreaListener(ISimCardAreaListener value) { var listeners = hasSimCardAreaListener ? simCardAreaListener.value : new List<ISimCardAreaListener>(); listeners.Add(value); ReplaceSimCardAreaListener(listeners); }
    /// <summary>
    /// A list left empty by an earlier forceRemoval false call is removed here with forceRemoval
    /// true even when the listener is not found, since the count check runs after Remove
    /// regardless.
    /// </summary>
    public void RemoveSimCardAreaListener(ISimCardAreaListener value, bool forceRemoval = true) { var listeners = simCardAreaListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCardAreaListener(); else ReplaceSimCardAreaListener(listeners); }
    public SimCardsInPileListenerComponent simCardsInPileListener => (SimCardsInPileListenerComponent)GetComponent(L.SimCardsInPileListener);
    public bool hasSimCardsInPileListener => HasComponent(L.SimCardsInPileListener);
    public void AddSimCardsInPileListener(List<ISimCardsInPileListener> newValue) { var c = New<SimCardsInPileListenerComponent>(L.SimCardsInPileListener); c.value = newValue; AddComponent(L.SimCardsInPileListener, c); }
    public void ReplaceSimCardsInPileListener(List<ISimCardsInPileListener> newValue) { var c = New<SimCardsInPileListenerComponent>(L.SimCardsInPileListener); c.value = newValue; ReplaceComponent(L.SimCardsInPileListener, c); }
    public void RemoveSimCardsInPileListener() => RemoveComponent(L.SimCardsInPileListener);
    /// <summary>
    /// First use creates a list for SimCardsInPileListener even when the entity has no CardsInPile
    /// component; the two are not linked here.
    /// </summary>
    public void AddSimCardsInPileListener(ISimCardsInPileListener value) { var listeners = hasSimCardsInPileListener ? simCardsInPileListener.value : new List<ISimCardsInPileListener>(); listeners.Add(value); ReplaceSimCardsInPileListener(listeners); }
    /// <summary>
    /// Example: [a, b, a] minus a leaves [b, a], because only the first match goes.
    /// </summary>
    public void RemoveSimCardsInPileListener(ISimCardsInPileListener value, bool forceRemoval = true) { var listeners = simCardsInPileListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCardsInPileListener(); else ReplaceSimCardsInPileListener(listeners); }
    public SimChannellingListenerComponent simChannellingListener => (SimChannellingListenerComponent)GetComponent(L.SimChannellingListener);
    public bool hasSimChannellingListener => HasComponent(L.SimChannellingListener);
    public void AddSimChannellingListener(List<ISimChannellingListener> newValue) { var c = New<SimChannellingListenerComponent>(L.SimChannellingListener); c.value = newValue; AddComponent(L.SimChannellingListener, c); }
    public void ReplaceSimChannellingListener(List<ISimChannellingListener> newValue) { var c = New<SimChannellingListenerComponent>(L.SimChannellingListener); c.value = newValue; ReplaceComponent(L.SimChannellingListener, c); }
    public void RemoveSimChannellingListener() => RemoveComponent(L.SimChannellingListener);
    /// <summary>
    /// Same add pattern: the has check decides between reusing the stored list and starting a new
    /// one, then Replace attaches it either way.
    /// </summary>
    public void AddSimChannellingListener(ISimChannellingListener value) { var listeners = hasSimChannellingListener ? simChannellingListener.value : new List<ISimChannellingListener>(); listeners.Add(value); ReplaceSimChannellingListener(listeners); }
    /// <summary>
    /// A forceRemoval of false is the only way to keep an empty listener list attached; the default
    /// true drops the component at zero.
    /// </summary>
    public void RemoveSimChannellingListener(ISimChannellingListener value, bool forceRemoval = true) { var listeners = simChannellingListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimChannellingListener(); else ReplaceSimChannellingListener(listeners); }
    public SimCollectedGoldListenerComponent simCollectedGoldListener => (SimCollectedGoldListenerComponent)GetComponent(L.SimCollectedGoldListener);
    public bool hasSimCollectedGoldListener => HasComponent(L.SimCollectedGoldListener);
    public void AddSimCollectedGoldListener(List<ISimCollectedGoldListener> newValue) { var c = New<SimCollectedGoldListenerComponent>(L.SimCollectedGoldListener); c.value = newValue; AddComponent(L.SimCollectedGoldListener, c); }
    public void ReplaceSimCollectedGoldListener(List<ISimCollectedGoldListener> newValue) { var c = New<SimCollectedGoldListenerComponent>(L.SimCollectedGoldListener); c.value = newValue; ReplaceComponent(L.SimCollectedGoldListener, c); }
    public void RemoveSimCollectedGoldListener() => RemoveComponent(L.SimCollectedGoldListener);
    /// <summary>
    /// Each add raises a replaced event on this index, even for the first listener, since Replace
    /// performs the initial add.
    /// </summary>
    public void AddSimCollectedGoldListener(ISimCollectedGoldListener value) { var listeners = hasSimCollectedGoldListener ? simCollectedGoldListener.value : new List<ISimCollectedGoldListener>(); listeners.Add(value); ReplaceSimCollectedGoldListener(listeners); }
    /// <summary>
    /// Removing from [a] with forceRemoval true calls RemoveSimCollectedGoldListener(), after which
    /// hasSimCollectedGoldListener is false.
    /// </summary>
    public void RemoveSimCollectedGoldListener(ISimCollectedGoldListener value, bool forceRemoval = true) { var listeners = simCollectedGoldListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCollectedGoldListener(); else ReplaceSimCollectedGoldListener(listeners); }
    public SimCollectedKeysListenerComponent simCollectedKeysListener => (SimCollectedKeysListenerComponent)GetComponent(L.SimCollectedKeysListener);
    public bool hasSimCollectedKeysListener => HasComponent(L.SimCollectedKeysListener);
    public void AddSimCollectedKeysListener(List<ISimCollectedKeysListener> newValue) { var c = New<SimCollectedKeysListenerComponent>(L.SimCollectedKeysListener); c.value = newValue; AddComponent(L.SimCollectedKeysListener, c); }
    public void ReplaceSimCollectedKeysListener(List<ISimCollectedKeysListener> newValue) { var c = New<SimCollectedKeysListenerComponent>(L.SimCollectedKeysListener); c.value = newValue; ReplaceComponent(L.SimCollectedKeysListener, c); }
    public void RemoveSimCollectedKeysListener() => RemoveComponent(L.SimCollectedKeysListener);
    /// <summary>
    /// Nothing checks value for null, so a null listener can be appended and sits in the list like
    /// any other entry.
    /// </summary>
    public void AddSimCollectedKeysListener(ISimCollectedKeysListener value) { var listeners = hasSimCollectedKeysListener ? simCollectedKeysListener.value : new List<ISimCollectedKeysListener>(); listeners.Add(value); ReplaceSimCollectedKeysListener(listeners); }
    /// <summary>
    /// hasSimCollectedKeysListener reports the component's presence, not whether listeners remain;
    /// with forceRemoval false it can be true over an empty list.
    /// </summary>
    public void RemoveSimCollectedKeysListener(ISimCollectedKeysListener value, bool forceRemoval = true) { var listeners = simCollectedKeysListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimCollectedKeysListener(); else ReplaceSimCollectedKeysListener(listeners); }
    public SimDefenseValueListenerComponent simDefenseValueListener => (SimDefenseValueListenerComponent)GetComponent(L.SimDefenseValueListener);
    public bool hasSimDefenseValueListener => HasComponent(L.SimDefenseValueListener);
    public void AddSimDefenseValueListener(List<ISimDefenseValueListener> newValue) { var c = New<SimDefenseValueListenerComponent>(L.SimDefenseValueListener); c.value = newValue; AddComponent(L.SimDefenseValueListener, c); }
    public void ReplaceSimDefenseValueListener(List<ISimDefenseValueListener> newValue) { var c = New<SimDefenseValueListenerComponent>(L.SimDefenseValueListener); c.value = newValue; ReplaceComponent(L.SimDefenseValueListener, c); }
    public void RemoveSimDefenseValueListener() => RemoveComponent(L.SimDefenseValueListener);
    /// <summary>
    /// Example: two adds of distinct listeners leave a two-entry list and raise two replaced events
    /// on this index.
    /// </summary>
    public void AddSimDefenseValueListener(ISimDefenseValueListener value) { var listeners = hasSimDefenseValueListener ? simDefenseValueListener.value : new List<ISimDefenseValueListener>(); listeners.Add(value); ReplaceSimDefenseValueListener(listeners); }
    public void RemoveSimDefenseValueListener(ISimDefenseValueListener value, bool forceRemoval = true) { var listeners = simDefenseValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimDefenseValueListener(); else ReplaceSimDefenseValueListener(listeners); }
    public SimDefenseValueModifierListenerComponent simDefenseValueModifierListener => (SimDefenseValueModifierListenerComponent)GetComponent(L.SimDefenseValueModifierListener);
    public bool hasSimDefenseValueModifierListener => HasComponent(L.SimDefenseValueModifierListener);
    public void AddSimDefenseValueModifierListener(List<ISimDefenseValueModifierListener> newValue) { var c = New<SimDefenseValueModifierListenerComponent>(L.SimDefenseValueModifierListener); c.value = newValue; AddComponent(L.SimDefenseValueModifierListener, c); }
    public void ReplaceSimDefenseValueModifierListener(List<ISimDefenseValueModifierListener> newValue) { var c = New<SimDefenseValueModifierListenerComponent>(L.SimDefenseValueModifierListener); c.value = newValue; ReplaceComponent(L.SimDefenseValueModifierListener, c); }
    public void RemoveSimDefenseValueModifierListener() => RemoveComponent(L.SimDefenseValueModifierListener);
    /// <summary>
    /// The list instance is never replaced by these helpers; only the list overloads of Add or
    /// Replace swap in a different list.
    /// </summary>
    public void AddSimDefenseValueModifierListener(ISimDefenseValueModifierListener value) { var listeners = hasSimDefenseValueModifierListener ? simDefenseValueModifierListener.value : new List<ISimDefenseValueModifierListener>(); listeners.Add(value); ReplaceSimDefenseValueModifierListener(listeners); }
    /// <summary>
    /// Removing the same listener twice from [a] with forceRemoval false leaves an empty list after
    /// the first call and changes nothing on the second, though each still calls Replace.
    /// </summary>
    public void RemoveSimDefenseValueModifierListener(ISimDefenseValueModifierListener value, bool forceRemoval = true) { var listeners = simDefenseValueModifierListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimDefenseValueModifierListener(); else ReplaceSimDefenseValueModifierListener(listeners); }
    public SimDestroyedListenerComponent simDestroyedListener => (SimDestroyedListenerComponent)GetComponent(L.SimDestroyedListener);
    public bool hasSimDestroyedListener => HasComponent(L.SimDestroyedListener);
    public void AddSimDestroyedListener(List<ISimDestroyedListener> newValue) { var c = New<SimDestroyedListenerComponent>(L.SimDestroyedListener); c.value = newValue; AddComponent(L.SimDestroyedListener, c); }
    public void ReplaceSimDestroyedListener(List<ISimDestroyedListener> newValue) { var c = New<SimDestroyedListenerComponent>(L.SimDestroyedListener); c.value = newValue; ReplaceComponent(L.SimDestroyedListener, c); }
    public void RemoveSimDestroyedListener() => RemoveComponent(L.SimDestroyedListener);
    /// <summary>
    /// This list belongs to the SimDestroyedListener index; setting isDestroyed does not touch it.
    /// </summary>
    public void AddSimDestroyedListener(ISimDestroyedListener value) { var listeners = hasSimDestroyedListener ? simDestroyedListener.value : new List<ISimDestroyedListener>(); listeners.Add(value); ReplaceSimDestroyedListener(listeners); }
    /// <summary>
    /// The count check sees the list after Remove, so the component is dropped exactly when the
    /// last entry leaves, not one call later.
    /// </summary>
    public void RemoveSimDestroyedListener(ISimDestroyedListener value, bool forceRemoval = true) { var listeners = simDestroyedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimDestroyedListener(); else ReplaceSimDestroyedListener(listeners); }
    public SimDungeonRunStatsListenerComponent simDungeonRunStatsListener => (SimDungeonRunStatsListenerComponent)GetComponent(L.SimDungeonRunStatsListener);
    public bool hasSimDungeonRunStatsListener => HasComponent(L.SimDungeonRunStatsListener);
    public void AddSimDungeonRunStatsListener(List<ISimDungeonRunStatsListener> newValue) { var c = New<SimDungeonRunStatsListenerComponent>(L.SimDungeonRunStatsListener); c.value = newValue; AddComponent(L.SimDungeonRunStatsListener, c); }
    public void ReplaceSimDungeonRunStatsListener(List<ISimDungeonRunStatsListener> newValue) { var c = New<SimDungeonRunStatsListenerComponent>(L.SimDungeonRunStatsListener); c.value = newValue; ReplaceComponent(L.SimDungeonRunStatsListener, c); }
    public void RemoveSimDungeonRunStatsListener() => RemoveComponent(L.SimDungeonRunStatsListener);
    /// <summary>
    /// The has check reads presence only, so an attached but null list leads straight to a
    /// NullReferenceException here.
    /// </summary>
    public void AddSimDungeonRunStatsListener(ISimDungeonRunStatsListener value) { var listeners = hasSimDungeonRunStatsListener ? simDungeonRunStatsListener.value : new List<ISimDungeonRunStatsListener>(); listeners.Add(value); ReplaceSimDungeonRunStatsListener(listeners); }
    public void RemoveSimDungeonRunStatsListener(ISimDungeonRunStatsListener value, bool forceRemoval = true) { var listeners = simDungeonRunStatsListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimDungeonRunStatsListener(); else ReplaceSimDungeonRunStatsListener(listeners); }
    public SimEnemiesDefeatedListenerComponent simEnemiesDefeatedListener => (SimEnemiesDefeatedListenerComponent)GetComponent(L.SimEnemiesDefeatedListener);
    public bool hasSimEnemiesDefeatedListener => HasComponent(L.SimEnemiesDefeatedListener);
    public void AddSimEnemiesDefeatedListener(List<ISimEnemiesDefeatedListener> newValue) { var c = New<SimEnemiesDefeatedListenerComponent>(L.SimEnemiesDefeatedListener); c.value = newValue; AddComponent(L.SimEnemiesDefeatedListener, c); }
    public void ReplaceSimEnemiesDefeatedListener(List<ISimEnemiesDefeatedListener> newValue) { var c = New<SimEnemiesDefeatedListenerComponent>(L.SimEnemiesDefeatedListener); c.value = newValue; ReplaceComponent(L.SimEnemiesDefeatedListener, c); }
    public void RemoveSimEnemiesDefeatedListener() => RemoveComponent(L.SimEnemiesDefeatedListener);
    /// <summary>
    /// Appending never reorders existing entries, so earlier subscribers keep their positions.
    /// </summary>
    public void AddSimEnemiesDefeatedListener(ISimEnemiesDefeatedListener value) { var listeners = hasSimEnemiesDefeatedListener ? simEnemiesDefeatedListener.value : new List<ISimEnemiesDefeatedListener>(); listeners.Add(value); ReplaceSimEnemiesDefeatedListener(listeners); }
    public void RemoveSimEnemiesDefeatedListener(ISimEnemiesDefeatedListener value, bool forceRemoval = true) { var listeners = simEnemiesDefeatedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimEnemiesDefeatedListener(); else ReplaceSimEnemiesDefeatedListener(listeners); }
    public SimFinalAttackValueListenerComponent simFinalAttackValueListener => (SimFinalAttackValueListenerComponent)GetComponent(L.SimFinalAttackValueListener);
    public bool hasSimFinalAttackValueListener => HasComponent(L.SimFinalAttackValueListener);
    public void AddSimFinalAttackValueListener(List<ISimFinalAttackValueListener> newValue) { var c = New<SimFinalAttackValueListenerComponent>(L.SimFinalAttackValueListener); c.value = newValue; AddComponent(L.SimFinalAttackValueListener, c); }
    public void ReplaceSimFinalAttackValueListener(List<ISimFinalAttackValueListener> newValue) { var c = New<SimFinalAttackValueListenerComponent>(L.SimFinalAttackValueListener); c.value = newValue; ReplaceComponent(L.SimFinalAttackValueListener, c); }
    public void RemoveSimFinalAttackValueListener() => RemoveComponent(L.SimFinalAttackValueListener);
    /// <summary>
    /// Add and Replace both end in one Replace call per added listener; there is no batch form for
    /// several listeners at once.
    /// </summary>
    public void AddSimFinalAttackValueListener(ISimFinalAttackValueListener value) { var listeners = hasSimFinalAttackValueListener ? simFinalAttackValueListener.value : new List<ISimFinalAttackValueListener>(); listeners.Add(value); ReplaceSimFinalAttackValueListener(listeners); }
    /// <summary>
    /// forceRemoval defaults to true, so callers that omit it always lose the component when the
    /// list empties.
    /// </summary>
    public void RemoveSimFinalAttackValueListener(ISimFinalAttackValueListener value, bool forceRemoval = true) { var listeners = simFinalAttackValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimFinalAttackValueListener(); else ReplaceSimFinalAttackValueListener(listeners); }
    public SimFinalDefenseValueListenerComponent simFinalDefenseValueListener => (SimFinalDefenseValueListenerComponent)GetComponent(L.SimFinalDefenseValueListener);
    public bool hasSimFinalDefenseValueListener => HasComponent(L.SimFinalDefenseValueListener);
    public void AddSimFinalDefenseValueListener(List<ISimFinalDefenseValueListener> newValue) { var c = New<SimFinalDefenseValueListenerComponent>(L.SimFinalDefenseValueListener); c.value = newValue; AddComponent(L.SimFinalDefenseValueListener, c); }
    public void ReplaceSimFinalDefenseValueListener(List<ISimFinalDefenseValueListener> newValue) { var c = New<SimFinalDefenseValueListenerComponent>(L.SimFinalDefenseValueListener); c.value = newValue; ReplaceComponent(L.SimFinalDefenseValueListener, c); }
    public void RemoveSimFinalDefenseValueListener() => RemoveComponent(L.SimFinalDefenseValueListener);
    /// <summary>
    /// The stored list is shared by every later component at this index on this entity until a list
    /// overload replaces it.
    /// </summary>
    public void AddSimFinalDefenseValueListener(ISimFinalDefenseValueListener value) { var listeners = hasSimFinalDefenseValueListener ? simFinalDefenseValueListener.value : new List<ISimFinalDefenseValueListener>(); listeners.Add(value); ReplaceSimFinalDefenseValueListener(listeners); }
    public void RemoveSimFinalDefenseValueListener(ISimFinalDefenseValueListener value, bool forceRemoval = true) { var listeners = simFinalDefenseValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimFinalDefenseValueListener(); else ReplaceSimFinalDefenseValueListener(listeners); }
    public SimFinalSpellTargetListenerComponent simFinalSpellTargetListener => (SimFinalSpellTargetListenerComponent)GetComponent(L.SimFinalSpellTargetListener);
    public bool hasSimFinalSpellTargetListener => HasComponent(L.SimFinalSpellTargetListener);
    public void AddSimFinalSpellTargetListener(List<ISimFinalSpellTargetListener> newValue) { var c = New<SimFinalSpellTargetListenerComponent>(L.SimFinalSpellTargetListener); c.value = newValue; AddComponent(L.SimFinalSpellTargetListener, c); }
    public void ReplaceSimFinalSpellTargetListener(List<ISimFinalSpellTargetListener> newValue) { var c = New<SimFinalSpellTargetListenerComponent>(L.SimFinalSpellTargetListener); c.value = newValue; ReplaceComponent(L.SimFinalSpellTargetListener, c); }
    public void RemoveSimFinalSpellTargetListener() => RemoveComponent(L.SimFinalSpellTargetListener);
    /// <summary>
    /// Works the same whether or not FinalSpellTarget is present; the listener list is independent
    /// of the component it is named after.
    /// </summary>
    public void AddSimFinalSpellTargetListener(ISimFinalSpellTargetListener value) { var listeners = hasSimFinalSpellTargetListener ? simFinalSpellTargetListener.value : new List<ISimFinalSpellTargetListener>(); listeners.Add(value); ReplaceSimFinalSpellTargetListener(listeners); }
    public void RemoveSimFinalSpellTargetListener(ISimFinalSpellTargetListener value, bool forceRemoval = true) { var listeners = simFinalSpellTargetListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimFinalSpellTargetListener(); else ReplaceSimFinalSpellTargetListener(listeners); }
    public SimHealthListenerComponent simHealthListener => (SimHealthListenerComponent)GetComponent(L.SimHealthListener);
    public bool hasSimHealthListener => HasComponent(L.SimHealthListener);
    public void AddSimHealthListener(List<ISimHealthListener> newValue) { var c = New<SimHealthListenerComponent>(L.SimHealthListener); c.value = newValue; AddComponent(L.SimHealthListener, c); }
    public void ReplaceSimHealthListener(List<ISimHealthListener> newValue) { var c = New<SimHealthListenerComponent>(L.SimHealthListener); c.value = newValue; ReplaceComponent(L.SimHealthListener, c); }
    public void RemoveSimHealthListener() => RemoveComponent(L.SimHealthListener);
    /// <summary>
    /// Example: first add of listener h creates [h] and attaches the component; a second add of h
    /// gives [h, h].
    /// </summary>
    public void AddSimHealthListener(ISimHealthListener value) { var listeners = hasSimHealthListener ? simHealthListener.value : new List<ISimHealthListener>(); listeners.Add(value); ReplaceSimHealthListener(listeners); }
    /// <summary>
    /// Example: [h, h] minus h leaves [h] and replaces; minus h again empties the list and, with
    /// the default forceRemoval, removes the component.
    /// </summary>
    public void RemoveSimHealthListener(ISimHealthListener value, bool forceRemoval = true) { var listeners = simHealthListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimHealthListener(); else ReplaceSimHealthListener(listeners); }
    public SimQuestStateListenerComponent simQuestStateListener => (SimQuestStateListenerComponent)GetComponent(L.SimQuestStateListener);
    public bool hasSimQuestStateListener => HasComponent(L.SimQuestStateListener);
    public void AddSimQuestStateListener(List<ISimQuestStateListener> newValue) { var c = New<SimQuestStateListenerComponent>(L.SimQuestStateListener); c.value = newValue; AddComponent(L.SimQuestStateListener, c); }
    public void ReplaceSimQuestStateListener(List<ISimQuestStateListener> newValue) { var c = New<SimQuestStateListenerComponent>(L.SimQuestStateListener); c.value = newValue; ReplaceComponent(L.SimQuestStateListener, c); }
    public void RemoveSimQuestStateListener() => RemoveComponent(L.SimQuestStateListener);
    /// <summary>
    /// As with the other helpers, the list is edited before any event fires, so subscribers see the
    /// new state when the replaced event arrives.
    /// </summary>
    public void AddSimQuestStateListener(ISimQuestStateListener value) { var listeners = hasSimQuestStateListener ? simQuestStateListener.value : new List<ISimQuestStateListener>(); listeners.Add(value); ReplaceSimQuestStateListener(listeners); }
    public void RemoveSimQuestStateListener(ISimQuestStateListener value, bool forceRemoval = true) { var listeners = simQuestStateListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimQuestStateListener(); else ReplaceSimQuestStateListener(listeners); }
    public SimRoomStatsListenerComponent simRoomStatsListener => (SimRoomStatsListenerComponent)GetComponent(L.SimRoomStatsListener);
    public bool hasSimRoomStatsListener => HasComponent(L.SimRoomStatsListener);
    public void AddSimRoomStatsListener(List<ISimRoomStatsListener> newValue) { var c = New<SimRoomStatsListenerComponent>(L.SimRoomStatsListener); c.value = newValue; AddComponent(L.SimRoomStatsListener, c); }
    public void ReplaceSimRoomStatsListener(List<ISimRoomStatsListener> newValue) { var c = New<SimRoomStatsListenerComponent>(L.SimRoomStatsListener); c.value = newValue; ReplaceComponent(L.SimRoomStatsListener, c); }
    public void RemoveSimRoomStatsListener() => RemoveComponent(L.SimRoomStatsListener);
    /// <summary>
    /// First use creates the list and attaches it through Replace; any listener list previously
    /// attached and later removed at this index is not brought back.
    /// </summary>
    public void AddSimRoomStatsListener(ISimRoomStatsListener value) { var listeners = hasSimRoomStatsListener ? simRoomStatsListener.value : new List<ISimRoomStatsListener>(); listeners.Add(value); ReplaceSimRoomStatsListener(listeners); }
    public void RemoveSimRoomStatsListener(ISimRoomStatsListener value, bool forceRemoval = true) { var listeners = simRoomStatsListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimRoomStatsListener(); else ReplaceSimRoomStatsListener(listeners); }
    public SimTeleportCounterListenerComponent simTeleportCounterListener => (SimTeleportCounterListenerComponent)GetComponent(L.SimTeleportCounterListener);
    public bool hasSimTeleportCounterListener => HasComponent(L.SimTeleportCounterListener);
    public void AddSimTeleportCounterListener(List<ISimTeleportCounterListener> newValue) { var c = New<SimTeleportCounterListenerComponent>(L.SimTeleportCounterListener); c.value = newValue; AddComponent(L.SimTeleportCounterListener, c); }
    public void ReplaceSimTeleportCounterListener(List<ISimTeleportCounterListener> newValue) { var c = New<SimTeleportCounterListenerComponent>(L.SimTeleportCounterListener); c.value = newValue; ReplaceComponent(L.SimTeleportCounterListener, c); }
    public void RemoveSimTeleportCounterListener() => RemoveComponent(L.SimTeleportCounterListener);
    /// <summary>
    /// The add path never removes anything, so only the Remove overloads can drop this component
    /// again.
    /// </summary>
    public void AddSimTeleportCounterListener(ISimTeleportCounterListener value) { var listeners = hasSimTeleportCounterListener ? simTeleportCounterListener.value : new List<ISimTeleportCounterListener>(); listeners.Add(value); ReplaceSimTeleportCounterListener(listeners); }
    public void RemoveSimTeleportCounterListener(ISimTeleportCounterListener value, bool forceRemoval = true) { var listeners = simTeleportCounterListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimTeleportCounterListener(); else ReplaceSimTeleportCounterListener(listeners); }
    public SimTurnListenerComponent simTurnListener => (SimTurnListenerComponent)GetComponent(L.SimTurnListener);
    public bool hasSimTurnListener => HasComponent(L.SimTurnListener);
    public void AddSimTurnListener(List<ISimTurnListener> newValue) { var c = New<SimTurnListenerComponent>(L.SimTurnListener); c.value = newValue; AddComponent(L.SimTurnListener, c); }
    public void ReplaceSimTurnListener(List<ISimTurnListener> newValue) { var c = New<SimTurnListenerComponent>(L.SimTurnListener); c.value = newValue; ReplaceComponent(L.SimTurnListener, c); }
    public void RemoveSimTurnListener() => RemoveComponent(L.SimTurnListener);
    /// <summary>
    /// Same create-or-append pattern; turn listeners accumulate until explicitly removed.
    /// </summary>
    public void AddSimTurnListener(ISimTurnListener value) { var listeners = hasSimTurnListener ? simTurnListener.value : new List<ISimTurnListener>(); listeners.Add(value); ReplaceSimTurnListener(listeners); }
    /// <summary>
    /// Last listener helper; like the others, it throws if the component is absent and drops it
    /// only when forceRemoval is true and the list is empty.
    /// </summary>
    public void RemoveSimTurnListener(ISimTurnListener value, bool forceRemoval = true) { var listeners = simTurnListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSimTurnListener(); else ReplaceSimTurnListener(listeners); }
    public SleepingComponent sleeping => (SleepingComponent)GetComponent(L.Sleeping);
    public bool hasSleeping => HasComponent(L.Sleeping);
    /// <summary>
    /// Sleep value is one unchecked int; zero keeps the component, so hasSleeping stays true until
    /// RemoveSleeping.
    /// </summary>
    public void AddSleeping(int newValue) { var c = New<SleepingComponent>(L.Sleeping); c.value = newValue; AddComponent(L.Sleeping, c); }
    public void ReplaceSleeping(int newValue) { var c = New<SleepingComponent>(L.Sleeping); c.value = newValue; ReplaceComponent(L.Sleeping, c); }
    public void RemoveSleeping() => RemoveComponent(L.Sleeping);
    public SoaringShieldReferenceComponent soaringShieldReference => (SoaringShieldReferenceComponent)GetComponent(L.SoaringShieldReference);
    public bool hasSoaringShieldReference => HasComponent(L.SoaringShieldReference);
    /// <summary>
    /// Holds the shield only as an EntityID; the reference is not cleared here if that entity goes
    /// away.
    /// </summary>
    public void AddSoaringShieldReference(EntityID newShield) { var c = New<SoaringShieldReferenceComponent>(L.SoaringShieldReference); c.shield = newShield; AddComponent(L.SoaringShieldReference, c); }
    public void ReplaceSoaringShieldReference(EntityID newShield) { var c = New<SoaringShieldReferenceComponent>(L.SoaringShieldReference); c.shield = newShield; ReplaceComponent(L.SoaringShieldReference, c); }
    public void RemoveSoaringShieldReference() => RemoveComponent(L.SoaringShieldReference);
    static readonly SpellInteractableComponent spellInteractableComponent = new SpellInteractableComponent();
    /// <summary>
    /// Spell-interactable tag, separate from CardInteractable; setting one does not set the other.
    /// </summary>
    public bool isSpellInteractable { get => HasComponent(L.SpellInteractable); set => SetFlag(L.SpellInteractable, spellInteractableComponent, value); }
    public SpentMoneyComponent spentMoney => (SpentMoneyComponent)GetComponent(L.SpentMoney);
    public bool hasSpentMoney => HasComponent(L.SpentMoney);
    /// <summary>
    /// Spent total is stored whole and apart from CollectedGold; paying does not change gold
    /// through this component.
    /// </summary>
    public void AddSpentMoney(int newValue) { var c = New<SpentMoneyComponent>(L.SpentMoney); c.value = newValue; AddComponent(L.SpentMoney, c); }
    public void ReplaceSpentMoney(int newValue) { var c = New<SpentMoneyComponent>(L.SpentMoney); c.value = newValue; ReplaceComponent(L.SpentMoney, c); }
    public void RemoveSpentMoney() => RemoveComponent(L.SpentMoney);
    static readonly SpentWingedKeyComponent spentWingedKeyComponent = new SpentWingedKeyComponent();
    /// <summary>
    /// Winged-key tag; it does not change CollectedKeys.
    /// </summary>
    public bool isSpentWingedKey { get => HasComponent(L.SpentWingedKey); set => SetFlag(L.SpentWingedKey, spentWingedKeyComponent, value); }
    public StealthComponent stealth => (StealthComponent)GetComponent(L.Stealth);
    public bool hasStealth => HasComponent(L.Stealth);
    /// <summary>
    /// Stealth is one unchecked int; decrementing to zero leaves the component attached.
    /// </summary>
    public void AddStealth(int newValue) { var c = New<StealthComponent>(L.Stealth); c.value = newValue; AddComponent(L.Stealth, c); }
    public void ReplaceStealth(int newValue) { var c = New<StealthComponent>(L.Stealth); c.value = newValue; ReplaceComponent(L.Stealth, c); }
    public void RemoveStealth() => RemoveComponent(L.Stealth);
    public StickyOffsetComponent stickyOffset => (StickyOffsetComponent)GetComponent(L.StickyOffset);
    public bool hasStickyOffset => HasComponent(L.StickyOffset);
    /// <summary>
    /// The offset is stored as given, negative values included.
    /// </summary>
    public void AddStickyOffset(int newOffset) { var c = New<StickyOffsetComponent>(L.StickyOffset); c.offset = newOffset; AddComponent(L.StickyOffset, c); }
    public void ReplaceStickyOffset(int newOffset) { var c = New<StickyOffsetComponent>(L.StickyOffset); c.offset = newOffset; ReplaceComponent(L.StickyOffset, c); }
    public void RemoveStickyOffset() => RemoveComponent(L.StickyOffset);
    public TalkToNPCComponent talkToNPC => (TalkToNPCComponent)GetComponent(L.TalkToNPC);
    public bool hasTalkToNPC => HasComponent(L.TalkToNPC);
    /// <summary>
    /// Stores the NPC by CardDataID; TalkToQuestGiver is a separate component with its own data.
    /// </summary>
    public void AddTalkToNPC(CardDataID newNpcCardID) { var c = New<TalkToNPCComponent>(L.TalkToNPC); c.npcCardID = newNpcCardID; AddComponent(L.TalkToNPC, c); }
    public void ReplaceTalkToNPC(CardDataID newNpcCardID) { var c = New<TalkToNPCComponent>(L.TalkToNPC); c.npcCardID = newNpcCardID; ReplaceComponent(L.TalkToNPC, c); }
    public void RemoveTalkToNPC() => RemoveComponent(L.TalkToNPC);
    public TalkToQuestGiverComponent talkToQuestGiver => (TalkToQuestGiverComponent)GetComponent(L.TalkToQuestGiver);
    public bool hasTalkToQuestGiver => HasComponent(L.TalkToQuestGiver);
    /// <summary>
    /// Carries its own IQuestDetails, independent of any QuestDetails component on the same entity.
    /// </summary>
    public void AddTalkToQuestGiver(IQuestDetails newQuestDetails) { var c = New<TalkToQuestGiverComponent>(L.TalkToQuestGiver); c.questDetails = newQuestDetails; AddComponent(L.TalkToQuestGiver, c); }
    public void ReplaceTalkToQuestGiver(IQuestDetails newQuestDetails) { var c = New<TalkToQuestGiverComponent>(L.TalkToQuestGiver); c.questDetails = newQuestDetails; ReplaceComponent(L.TalkToQuestGiver, c); }
    public void RemoveTalkToQuestGiver() => RemoveComponent(L.TalkToQuestGiver);
    public TelegraphedMoveComponent telegraphedMove => (TelegraphedMoveComponent)GetComponent(L.TelegraphedMove);
    public bool hasTelegraphedMove => HasComponent(L.TelegraphedMove);
    /// <summary>
    /// One BoardDirection per entity; telegraphing a different move replaces it, since
    /// AddTelegraphedMove throws when one is set.
    /// </summary>
    public void AddTelegraphedMove(BoardDirection newDirection) { var c = New<TelegraphedMoveComponent>(L.TelegraphedMove); c.direction = newDirection; AddComponent(L.TelegraphedMove, c); }
    public void ReplaceTelegraphedMove(BoardDirection newDirection) { var c = New<TelegraphedMoveComponent>(L.TelegraphedMove); c.direction = newDirection; ReplaceComponent(L.TelegraphedMove, c); }
    public void RemoveTelegraphedMove() => RemoveComponent(L.TelegraphedMove);
    static readonly TeleportableLocationComponent teleportableLocationComponent = new TeleportableLocationComponent();
    /// <summary>
    /// Teleport-target tag; it stores no counter, which lives in the separate TeleportCounter
    /// component.
    /// </summary>
    public bool isTeleportableLocation { get => HasComponent(L.TeleportableLocation); set => SetFlag(L.TeleportableLocation, teleportableLocationComponent, value); }
    public TeleportCounterComponent teleportCounter => (TeleportCounterComponent)GetComponent(L.TeleportCounter);
    public bool hasTeleportCounter => HasComponent(L.TeleportCounter);
    /// <summary>
    /// The counter is one unchecked int, so repeated ReplaceTeleportCounter(teleportCounter.value +
    /// 1) calls keep climbing without limit.
    /// </summary>
    public void AddTeleportCounter(int newValue) { var c = New<TeleportCounterComponent>(L.TeleportCounter); c.value = newValue; AddComponent(L.TeleportCounter, c); }
    public void ReplaceTeleportCounter(int newValue) { var c = New<TeleportCounterComponent>(L.TeleportCounter); c.value = newValue; ReplaceComponent(L.TeleportCounter, c); }
    public void RemoveTeleportCounter() => RemoveComponent(L.TeleportCounter);
    static readonly TemporaryComponent temporaryComponent = new TemporaryComponent();
    /// <summary>
    /// Temporary tag; attaching it schedules nothing by itself.
    /// </summary>
    public bool isTemporary { get => HasComponent(L.Temporary); set => SetFlag(L.Temporary, temporaryComponent, value); }
    public TrinketCounterComponent trinketCounter => (TrinketCounterComponent)GetComponent(L.TrinketCounter);
    public bool hasTrinketCounter => HasComponent(L.TrinketCounter);
    /// <summary>
    /// The counter is stored as given; incrementing reads trinketCounter first and throws if it was
    /// never added.
    /// </summary>
    public void AddTrinketCounter(int newCounter) { var c = New<TrinketCounterComponent>(L.TrinketCounter); c.counter = newCounter; AddComponent(L.TrinketCounter, c); }
    public void ReplaceTrinketCounter(int newCounter) { var c = New<TrinketCounterComponent>(L.TrinketCounter); c.counter = newCounter; ReplaceComponent(L.TrinketCounter, c); }
    public void RemoveTrinketCounter() => RemoveComponent(L.TrinketCounter);
    public TurnComponent turn => (TurnComponent)GetComponent(L.Turn);
    public bool hasTurn => HasComponent(L.Turn);
    /// <summary>
    /// The turn number is one int with no ordering check, so ReplaceTurn can move it backwards.
    /// </summary>
    public void AddTurn(int newTurn) { var c = New<TurnComponent>(L.Turn); c.turn = newTurn; AddComponent(L.Turn, c); }
    public void ReplaceTurn(int newTurn) { var c = New<TurnComponent>(L.Turn); c.turn = newTurn; ReplaceComponent(L.Turn, c); }
    public void RemoveTurn() => RemoveComponent(L.Turn);
    public UndosLeftComponent undosLeft => (UndosLeftComponent)GetComponent(L.UndosLeft);
    public bool hasUndosLeft => HasComponent(L.UndosLeft);
    /// <summary>
    /// Remaining undos are stored unchecked; decrementing past zero with
    /// ReplaceUndosLeft(undosLeft.num - 1) stores -1.
    /// </summary>
    public void AddUndosLeft(int newNum) { var c = New<UndosLeftComponent>(L.UndosLeft); c.num = newNum; AddComponent(L.UndosLeft, c); }
    public void ReplaceUndosLeft(int newNum) { var c = New<UndosLeftComponent>(L.UndosLeft); c.num = newNum; ReplaceComponent(L.UndosLeft, c); }
    public void RemoveUndosLeft() => RemoveComponent(L.UndosLeft);
}
