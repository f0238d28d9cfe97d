/*
 * Gives GameEntity typed access to its Entitas component slots, each addressed by an index from
 * GameComponentsLookup, aliased L. Data components get a getter, a presence test and Add, Replace
 * and Remove methods; Add and Replace take an instance from the slot's pool through New and
 * overwrite every field before attaching it, so no value of a previous owner survives. Marker
 * components are bool properties that route through SetFlag and share one static instance per
 * marker. Listener components hold a List that the single-listener overloads change in place and
 * then re-attach with Replace, so Entitas reports each change as a replacement.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Godot;
using L = GameComponentsLookup;

public sealed partial class GameEntity : Entitas.Entity, IGameOrSimEntity, IDestroyableEntity {
    /// <summary>
    /// Gets a component for slot index through Entitas CreateComponent, which pops one from that
    /// slot's pool when the pool is not empty and otherwise constructs a new T. A reused instance
    /// still holds the values from its last entity, which is why every Add and Replace below
    /// assigns all fields before attaching it. The cast succeeds only while the index in L and the
    /// type argument name the same component.
    /// </summary>
    T New<T>(int index) where T : Entitas.IComponent => (T)CreateComponent(index, typeof(T));
    /// <summary>
    /// Sets a data-free marker to present or absent. When value already equals the current state it
    /// returns at once, so assigning true twice, or false to an absent marker, neither throws nor
    /// raises an Entitas event. For true it attaches an instance popped from the slot's pool if one
    /// waits there and the shared static instance otherwise; for false RemoveComponent detaches it
    /// and Entitas pushes it into the pool, so shared and pooled instances end up interchangeable.
    /// Example: isHero = true followed by isHero = true adds once.
    /// </summary>
    void SetFlag(int index, Entitas.IComponent shared, bool value) { if (value == HasComponent(index)) return; if (value) { var componentPool = GetComponentPool(index); AddComponent(index, componentPool.Count > 0 ? componentPool.Pop() : shared); } else { RemoveComponent(index); } }
    /// <summary>
    /// Fallback instance for the AcceptQuest marker when its pool is empty. The same object can be
    /// attached to many entities at once, so no per-entity state may be kept on it.
    /// </summary>
    static readonly AcceptQuestComponent acceptQuestComponent = new AcceptQuestComponent();
    /// <summary>
    /// Reading only tests presence; writing goes through SetFlag, so the flag can be assigned
    /// without first checking its current value.
    /// </summary>
    public bool isAcceptQuest { get => HasComponent(L.AcceptQuest); set => SetFlag(L.AcceptQuest, acceptQuestComponent, value); }
    /// <summary>
    /// Casts whatever sits in the ActionData slot; Entitas GetComponent throws when the slot is
    /// empty, so test hasActionData before reading.
    /// </summary>
    public ActionDataComponent actionData => (ActionDataComponent)GetComponent(L.ActionData);
    /// <summary>
    /// Presence test only; it is the guard to use before reading actionData or calling
    /// RemoveActionData, both of which need the component attached.
    /// </summary>
    public bool hasActionData => HasComponent(L.ActionData);
    /// <summary>
    /// Fills a pooled component with the payload, its context, the requested queue and the
    /// AddAsParallel flag, then attaches it. Entitas AddComponent throws when ActionData is already
    /// present or the entity is no longer enabled, so this slot holds one payload at a time; use
    /// ReplaceActionData to overwrite.
    /// </summary>
    public void AddActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel) { var c = New<ActionDataComponent>(L.ActionData); c.Data = newData; c.Context = newContext; c.RequestedQueue = newRequestedQueue; c.AddAsParallel = newAddAsParallel; AddComponent(L.ActionData, c); }
    /// <summary>
    /// Attaches the new instance whether or not ActionData exists: Entitas ReplaceComponent adds
    /// when the slot is empty, and otherwise swaps the instances, pushes the old one into the pool
    /// and raises a replaced event rather than a removed-then-added pair.
    /// </summary>
    public void ReplaceActionData(IActionData newData, IGameOrSimContext newContext, ActionQueueName newRequestedQueue, bool newAddAsParallel) { var c = New<ActionDataComponent>(L.ActionData); c.Data = newData; c.Context = newContext; c.RequestedQueue = newRequestedQueue; c.AddAsParallel = newAddAsParallel; ReplaceComponent(L.ActionData, c); }
    /// <summary>
    /// Throws in Entitas when ActionData is absent; the detached instance goes into the pool and
    /// may come back from New on any entity.
    /// </summary>
    public void RemoveActionData() => RemoveComponent(L.ActionData);
    public ActionExecutorComponent actionExecutor => (ActionExecutorComponent)GetComponent(L.ActionExecutor);
    public bool hasActionExecutor => HasComponent(L.ActionExecutor);
    /// <summary>
    /// Binds an executor object to a queue name in one component; both are written on every call,
    /// so a pooled instance never keeps the executor of the entity it came from.
    /// </summary>
    public void AddActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName) { var c = New<ActionExecutorComponent>(L.ActionExecutor); c.Executor = newExecutor; c.QueueName = newQueueName; AddComponent(L.ActionExecutor, c); }
    /// <summary>
    /// Replacing with the same executor and queue name still builds a fresh instance and raises a
    /// replaced event, because nothing here compares old and new values.
    /// </summary>
    public void ReplaceActionExecutor(ActionExecutor newExecutor, ActionQueueName newQueueName) { var c = New<ActionExecutorComponent>(L.ActionExecutor); c.Executor = newExecutor; c.QueueName = newQueueName; ReplaceComponent(L.ActionExecutor, c); }
    public void RemoveActionExecutor() => RemoveComponent(L.ActionExecutor);
    public ActionInterceptorSourceComponent actionInterceptorSource => (ActionInterceptorSourceComponent)GetComponent(L.ActionInterceptorSource);
    public bool hasActionInterceptorSource => HasComponent(L.ActionInterceptorSource);
    /// <summary>
    /// Keeps the caller's interceptor array itself, not a copy. Writing into that array later
    /// changes what this entity holds without any Entitas event; to make a change visible, pass a
    /// new array to ReplaceActionInterceptorSource.
    /// </summary>
    public void AddActionInterceptorSource(IActionInterceptor[] newInterceptors) { var c = New<ActionInterceptorSourceComponent>(L.ActionInterceptorSource); c.Interceptors = newInterceptors; AddComponent(L.ActionInterceptorSource, c); }
    public void ReplaceActionInterceptorSource(IActionInterceptor[] newInterceptors) { var c = New<ActionInterceptorSourceComponent>(L.ActionInterceptorSource); c.Interceptors = newInterceptors; ReplaceComponent(L.ActionInterceptorSource, c); }
    public void RemoveActionInterceptorSource() => RemoveComponent(L.ActionInterceptorSource);
    public AffectedCardsComponent affectedCards => (AffectedCardsComponent)GetComponent(L.AffectedCards);
    public bool hasAffectedCards => HasComponent(L.AffectedCards);
    /// <summary>
    /// Stores the CardDataID array by reference. An empty array and a missing component are
    /// distinct states: hasAffectedCards reports true for an attached empty array.
    /// </summary>
    public void AddAffectedCards(CardDataID[] newCardIDs) { var c = New<AffectedCardsComponent>(L.AffectedCards); c.cardIDs = newCardIDs; AddComponent(L.AffectedCards, c); }
    public void ReplaceAffectedCards(CardDataID[] newCardIDs) { var c = New<AffectedCardsComponent>(L.AffectedCards); c.cardIDs = newCardIDs; ReplaceComponent(L.AffectedCards, c); }
    public void RemoveAffectedCards() => RemoveComponent(L.AffectedCards);
    public AnimationTriggerComponent animationTrigger => (AnimationTriggerComponent)GetComponent(L.AnimationTrigger);
    public bool hasAnimationTrigger => HasComponent(L.AnimationTrigger);
    /// <summary>
    /// Holds the ISet instance that is passed in, so adding triggers to that same set afterwards
    /// changes the attached component in place, and ISet.Add keeps each trigger at most once.
    /// </summary>
    public void AddAnimationTrigger(ISet<AnimationTrigger> newTriggers) { var c = New<AnimationTriggerComponent>(L.AnimationTrigger); c.triggers = newTriggers; AddComponent(L.AnimationTrigger, c); }
    public void ReplaceAnimationTrigger(ISet<AnimationTrigger> newTriggers) { var c = New<AnimationTriggerComponent>(L.AnimationTrigger); c.triggers = newTriggers; ReplaceComponent(L.AnimationTrigger, c); }
    public void RemoveAnimationTrigger() => RemoveComponent(L.AnimationTrigger);
    public AnimationTriggerListenerComponent animationTriggerListener => (AnimationTriggerListenerComponent)GetComponent(L.AnimationTriggerListener);
    public bool hasAnimationTriggerListener => HasComponent(L.AnimationTriggerListener);
    /// <summary>
    /// Attaches a caller-built list as it is; AddComponent throws if a listener list is already
    /// attached, which the single-listener overload avoids by going through Replace.
    /// </summary>
    public void AddAnimationTriggerListener(List<IAnimationTriggerListener> newValue) { var c = New<AnimationTriggerListenerComponent>(L.AnimationTriggerListener); c.value = newValue; AddComponent(L.AnimationTriggerListener, c); }
    /// <summary>
    /// Swaps the whole list, so listeners added one by one earlier are dropped unless newValue also
    /// contains them.
    /// </summary>
    public void ReplaceAnimationTriggerListener(List<IAnimationTriggerListener> newValue) { var c = New<AnimationTriggerListenerComponent>(L.AnimationTriggerListener); c.value = newValue; ReplaceComponent(L.AnimationTriggerListener, c); }
    public void RemoveAnimationTriggerListener() => RemoveComponent(L.AnimationTriggerListener);
    /// <summary>
    /// Adds one listener: it takes the attached list, or a new empty one when the slot is empty,
    /// appends the listener and re-attaches the list with Replace, which also covers the empty-slot
    /// case. List.Add does not check for duplicates. Example: adding A to an entity without the
    /// component gives [A]; adding A again gives [A, A].
    /// </summary>
    public void AddAnimationTriggerListener(IAnimationTriggerListener value) { var listeners = hasAnimationTriggerListener ? animationTriggerListener.value : new List<IAnimationTriggerListener>(); listeners.Add(value); ReplaceAnimationTriggerListener(listeners); }
    /// <summary>
    /// Reads the list through the getter, so it throws when no listener component exists.
    /// List.Remove drops only the first match and leaves the list unchanged for an unknown value.
    /// Example: [A, B] minus A gives [B] and a Replace; [A] minus A removes the component when
    /// forceRemoval is true but keeps an empty list attached when it is false.
    /// </summary>
    public void RemoveAnimationTriggerListener(IAnimationTriggerListener value, bool forceRemoval = true) { var listeners = animationTriggerListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveAnimationTriggerListener(); else ReplaceAnimationTriggerListener(listeners); }
    public AnyAnimationTriggerListenerComponent anyAnimationTriggerListener => (AnyAnimationTriggerListenerComponent)GetComponent(L.AnyAnimationTriggerListener);
    public bool hasAnyAnimationTriggerListener => HasComponent(L.AnyAnimationTriggerListener);
    public void AddAnyAnimationTriggerListener(List<IAnyAnimationTriggerListener> newValue) { var c = New<AnyAnimationTriggerListenerComponent>(L.AnyAnimationTriggerListener); c.value = newValue; AddComponent(L.AnyAnimationTriggerListener, c); }
    public void ReplaceAnyAnimationTriggerListener(List<IAnyAnimationTriggerListener> newValue) { var c = New<AnyAnimationTriggerListenerComponent>(L.AnyAnimationTriggerListener); c.value = newValue; ReplaceComponent(L.AnyAnimationTriggerListener, c); }
    public void RemoveAnyAnimationTriggerListener() => RemoveComponent(L.AnyAnimationTriggerListener);
    /// <summary>
    /// Same add path as the per-entity animation listener, for the Any variant: the attached List
    /// is changed before Replace, so the outgoing component, now in the pool, and the new one point
    /// at the same list until New reuses the old instance.
    /// </summary>
    public void AddAnyAnimationTriggerListener(IAnyAnimationTriggerListener value) { var listeners = hasAnyAnimationTriggerListener ? anyAnimationTriggerListener.value : new List<IAnyAnimationTriggerListener>(); listeners.Add(value); ReplaceAnyAnimationTriggerListener(listeners); }
    /// <summary>
    /// forceRemoval defaults to true, so a plain call detaches the slot once its last listener
    /// leaves; with false an empty list stays and hasAnyAnimationTriggerListener keeps returning
    /// true.
    /// </summary>
    public void RemoveAnyAnimationTriggerListener(IAnyAnimationTriggerListener value, bool forceRemoval = true) { var listeners = anyAnimationTriggerListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveAnyAnimationTriggerListener(); else ReplaceAnyAnimationTriggerListener(listeners); }
    public Approachable8NeighborComponent approachable8Neighbor => (Approachable8NeighborComponent)GetComponent(L.Approachable8Neighbor);
    public bool hasApproachable8Neighbor => HasComponent(L.Approachable8Neighbor);
    /// <summary>
    /// Stores an unsmoothed and a smoothed path as two BoardLocation arrays, both by reference;
    /// nothing here checks that they share their ends or have any particular length.
    /// </summary>
    public void AddApproachable8Neighbor(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<Approachable8NeighborComponent>(L.Approachable8Neighbor); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.Approachable8Neighbor, c); }
    public void ReplaceApproachable8Neighbor(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<Approachable8NeighborComponent>(L.Approachable8Neighbor); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.Approachable8Neighbor, c); }
    public void RemoveApproachable8Neighbor() => RemoveComponent(L.Approachable8Neighbor);
    static readonly AttackedThisTurnComponent attackedThisTurnComponent = new AttackedThisTurnComponent();
    /// <summary>
    /// A marker whose property uses a has prefix instead of is; apart from the name it works like
    /// every other SetFlag marker, present or absent with no data.
    /// </summary>
    public bool hasAttackedThisTurn { get => HasComponent(L.AttackedThisTurn); set => SetFlag(L.AttackedThisTurn, attackedThisTurnComponent, value); }
    public AttackingWithWeaponComponent attackingWithWeapon => (AttackingWithWeaponComponent)GetComponent(L.AttackingWithWeapon);
    public bool hasAttackingWithWeapon => HasComponent(L.AttackingWithWeapon);
    /// <summary>
    /// EntityID is a struct, so the weapon id is copied in; the component keeps only that int
    /// wrapper, and no lookup of the weapon entity happens in these accessors.
    /// </summary>
    public void AddAttackingWithWeapon(EntityID newWithWeapon) { var c = New<AttackingWithWeaponComponent>(L.AttackingWithWeapon); c.withWeapon = newWithWeapon; AddComponent(L.AttackingWithWeapon, c); }
    public void ReplaceAttackingWithWeapon(EntityID newWithWeapon) { var c = New<AttackingWithWeaponComponent>(L.AttackingWithWeapon); c.withWeapon = newWithWeapon; ReplaceComponent(L.AttackingWithWeapon, c); }
    public void RemoveAttackingWithWeapon() => RemoveComponent(L.AttackingWithWeapon);
    public AttackValueComponent attackValue => (AttackValueComponent)GetComponent(L.AttackValue);
    public bool hasAttackValue => HasComponent(L.AttackValue);
    /// <summary>
    /// Holds the value, an AttackType and the quickAttack and slowAttack flags. The two flags are
    /// stored independently, so this method accepts both as true or both as false.
    /// </summary>
    public void AddAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<AttackValueComponent>(L.AttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; AddComponent(L.AttackValue, c); }
    /// <summary>
    /// Every field must be passed again even to change one. Example: raising value from 3 to 5
    /// means calling ReplaceAttackValue(5, attackValue.attackType, attackValue.quickAttack,
    /// attackValue.slowAttack) to carry the others over.
    /// </summary>
    public void ReplaceAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<AttackValueComponent>(L.AttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; ReplaceComponent(L.AttackValue, c); }
    public void RemoveAttackValue() => RemoveComponent(L.AttackValue);
    public AttackValueModifierComponent attackValueModifier => (AttackValueModifierComponent)GetComponent(L.AttackValueModifier);
    public bool hasAttackValueModifier => HasComponent(L.AttackValueModifier);
    /// <summary>
    /// A single int modifier with no sign or range check, kept in a slot apart from AttackValue, so
    /// changing one never updates the other.
    /// </summary>
    public void AddAttackValueModifier(int newModifier) { var c = New<AttackValueModifierComponent>(L.AttackValueModifier); c.modifier = newModifier; AddComponent(L.AttackValueModifier, c); }
    public void ReplaceAttackValueModifier(int newModifier) { var c = New<AttackValueModifierComponent>(L.AttackValueModifier); c.modifier = newModifier; ReplaceComponent(L.AttackValueModifier, c); }
    public void RemoveAttackValueModifier() => RemoveComponent(L.AttackValueModifier);
    static readonly BacktrackPunishmentComponent backtrackPunishmentComponent = new BacktrackPunishmentComponent();
    /// <summary>
    /// Assigning false while absent, or true while present, returns early in SetFlag, so no Entitas
    /// event is raised in either case.
    /// </summary>
    public bool isBacktrackPunishment { get => HasComponent(L.BacktrackPunishment); set => SetFlag(L.BacktrackPunishment, backtrackPunishmentComponent, value); }
    public BanishedCardsComponent banishedCards => (BanishedCardsComponent)GetComponent(L.BanishedCards);
    public bool hasBanishedCards => HasComponent(L.BanishedCards);
    /// <summary>
    /// Like the other CardDataID arrays, the banished cards are kept by reference; arrays have a
    /// fixed length, so appending means building a larger array and calling ReplaceBanishedCards.
    /// </summary>
    public void AddBanishedCards(CardDataID[] newCards) { var c = New<BanishedCardsComponent>(L.BanishedCards); c.cards = newCards; AddComponent(L.BanishedCards, c); }
    public void ReplaceBanishedCards(CardDataID[] newCards) { var c = New<BanishedCardsComponent>(L.BanishedCards); c.cards = newCards; ReplaceComponent(L.BanishedCards, c); }
    public void RemoveBanishedCards() => RemoveComponent(L.BanishedCards);
    static readonly BeenAttackedThisTurnComponent beenAttackedThisTurnComponent = new BeenAttackedThisTurnComponent();
    /// <summary>
    /// Another has-prefixed marker; it has its own slot and shared instance, independent of
    /// hasAttackedThisTurn.
    /// </summary>
    public bool hasBeenAttackedThisTurn { get => HasComponent(L.BeenAttackedThisTurn); set => SetFlag(L.BeenAttackedThisTurn, beenAttackedThisTurnComponent, value); }
    public BoardLocationComponent boardLocation => (BoardLocationComponent)GetComponent(L.BoardLocation);
    public bool hasBoardLocation => HasComponent(L.BoardLocation);
    /// <summary>
    /// Stores a single BoardLocation. PreviousBoardLocation is a separate slot, and
    /// ReplaceBoardLocation does not copy the old location into it; code that needs the prior value
    /// must write it there before replacing.
    /// </summary>
    public void AddBoardLocation(BoardLocation newLocation) { var c = New<BoardLocationComponent>(L.BoardLocation); c.location = newLocation; AddComponent(L.BoardLocation, c); }
    public void ReplaceBoardLocation(BoardLocation newLocation) { var c = New<BoardLocationComponent>(L.BoardLocation); c.location = newLocation; ReplaceComponent(L.BoardLocation, c); }
    public void RemoveBoardLocation() => RemoveComponent(L.BoardLocation);
    public BoardLocationEntityComponent boardLocationEntity => (BoardLocationEntityComponent)GetComponent(L.BoardLocationEntity);
    public bool hasBoardLocationEntity => HasComponent(L.BoardLocationEntity);
    /// <summary>
    /// The only field is the Type nested in BoardLocationEntityComponent; changing it needs
    /// ReplaceBoardLocationEntity, since Add throws on an entity that already has one.
    /// </summary>
    public void AddBoardLocationEntity(BoardLocationEntityComponent.Type newType) { var c = New<BoardLocationEntityComponent>(L.BoardLocationEntity); c.type = newType; AddComponent(L.BoardLocationEntity, c); }
    public void ReplaceBoardLocationEntity(BoardLocationEntityComponent.Type newType) { var c = New<BoardLocationEntityComponent>(L.BoardLocationEntity); c.type = newType; ReplaceComponent(L.BoardLocationEntity, c); }
    public void RemoveBoardLocationEntity() => RemoveComponent(L.BoardLocationEntity);
    static readonly BossComponent bossComponent = new BossComponent();
    /// <summary>
    /// A pure marker; these accessors do not tie it to BossPhase or hasBossImmunity, which live in
    /// their own slots and are set independently.
    /// </summary>
    public bool isBoss { get => HasComponent(L.Boss); set => SetFlag(L.Boss, bossComponent, value); }
    static readonly BossImmunityComponent bossImmunityComponent = new BossImmunityComponent();
    public bool hasBossImmunity { get => HasComponent(L.BossImmunity); set => SetFlag(L.BossImmunity, bossImmunityComponent, value); }
    public BossPhaseComponent bossPhase => (BossPhaseComponent)GetComponent(L.BossPhase);
    public bool hasBossPhase => HasComponent(L.BossPhase);
    /// <summary>
    /// Phase is a plain int; no range, and no order between successive replacements, is enforced
    /// here.
    /// </summary>
    public void AddBossPhase(int newPhase) { var c = New<BossPhaseComponent>(L.BossPhase); c.phase = newPhase; AddComponent(L.BossPhase, c); }
    public void ReplaceBossPhase(int newPhase) { var c = New<BossPhaseComponent>(L.BossPhase); c.phase = newPhase; ReplaceComponent(L.BossPhase, c); }
    public void RemoveBossPhase() => RemoveComponent(L.BossPhase);
    public CardActiveComponent cardActive => (CardActiveComponent)GetComponent(L.CardActive);
    public bool hasCardActive => HasComponent(L.CardActive);
    /// <summary>
    /// Unlike the bool markers, this component carries a field, includingWiggle, so it uses Add and
    /// Replace instead of SetFlag; hasCardActive reports presence whatever that field holds.
    /// </summary>
    public void AddCardActive(bool newIncludingWiggle) { var c = New<CardActiveComponent>(L.CardActive); c.includingWiggle = newIncludingWiggle; AddComponent(L.CardActive, c); }
    public void ReplaceCardActive(bool newIncludingWiggle) { var c = New<CardActiveComponent>(L.CardActive); c.includingWiggle = newIncludingWiggle; ReplaceComponent(L.CardActive, c); }
    public void RemoveCardActive() => RemoveComponent(L.CardActive);
    public CardAreaComponent cardArea => (CardAreaComponent)GetComponent(L.CardArea);
    public bool hasCardArea => HasComponent(L.CardArea);
    /// <summary>
    /// Moving an entity to another area means ReplaceCardArea; AddCardArea throws once an area is
    /// attached.
    /// </summary>
    public void AddCardArea(CardArea newArea) { var c = New<CardAreaComponent>(L.CardArea); c.Area = newArea; AddComponent(L.CardArea, c); }
    public void ReplaceCardArea(CardArea newArea) { var c = New<CardAreaComponent>(L.CardArea); c.Area = newArea; ReplaceComponent(L.CardArea, c); }
    public void RemoveCardArea() => RemoveComponent(L.CardArea);
    public CardComponent card => (CardComponent)GetComponent(L.Card);
    public bool hasCard => HasComponent(L.Card);
    /// <summary>
    /// Holds only the CardDataID passed in; the card getter returns the component, whose data field
    /// is that id.
    /// </summary>
    public void AddCard(CardDataID newData) { var c = New<CardComponent>(L.Card); c.data = newData; AddComponent(L.Card, c); }
    public void ReplaceCard(CardDataID newData) { var c = New<CardComponent>(L.Card); c.data = newData; ReplaceComponent(L.Card, c); }
    public void RemoveCard() => RemoveComponent(L.Card);
    static readonly CardFlippedComponent cardFlippedComponent = new CardFlippedComponent();
    /// <summary>
    /// Flipping is a presence toggle through SetFlag; reading it never throws, unlike the getters
    /// of data components.
    /// </summary>
    public bool isCardFlipped { get => HasComponent(L.CardFlipped); set => SetFlag(L.CardFlipped, cardFlippedComponent, value); }
    public CardInPileIndexComponent cardInPileIndex => (CardInPileIndexComponent)GetComponent(L.CardInPileIndex);
    public bool hasCardInPileIndex => HasComponent(L.CardInPileIndex);
    /// <summary>
    /// The index is a bare int with no bounds check against any pile's CardsInPile array, so
    /// keeping the two in step is up to the caller.
    /// </summary>
    public void AddCardInPileIndex(int newIndex) { var c = New<CardInPileIndexComponent>(L.CardInPileIndex); c.index = newIndex; AddComponent(L.CardInPileIndex, c); }
    public void ReplaceCardInPileIndex(int newIndex) { var c = New<CardInPileIndexComponent>(L.CardInPileIndex); c.index = newIndex; ReplaceComponent(L.CardInPileIndex, c); }
    public void RemoveCardInPileIndex() => RemoveComponent(L.CardInPileIndex);
    public CardInteractableComponent cardInteractable => (CardInteractableComponent)GetComponent(L.CardInteractable);
    public bool hasCardInteractable => HasComponent(L.CardInteractable);
    /// <summary>
    /// Stores the via locations and the byTeleport flag together, so updating one means passing the
    /// other again to ReplaceCardInteractable.
    /// </summary>
    public void AddCardInteractable(BoardLocation[] newVia, bool newByTeleport) { var c = New<CardInteractableComponent>(L.CardInteractable); c.via = newVia; c.byTeleport = newByTeleport; AddComponent(L.CardInteractable, c); }
    public void ReplaceCardInteractable(BoardLocation[] newVia, bool newByTeleport) { var c = New<CardInteractableComponent>(L.CardInteractable); c.via = newVia; c.byTeleport = newByTeleport; ReplaceComponent(L.CardInteractable, c); }
    public void RemoveCardInteractable() => RemoveComponent(L.CardInteractable);
    public CardMoveComponent cardMove => (CardMoveComponent)GetComponent(L.CardMove);
    public bool hasCardMove => HasComponent(L.CardMove);
    /// <summary>
    /// Records start and end MoveState, the interpolation object, a MoveName and the start tick;
    /// StartTick is an int, whereas IngameTick holds a long, so a tick read from there needs an
    /// explicit conversion to be passed here.
    /// </summary>
    public void AddCardMove(MoveState newStart, MoveState newEnd, IInterpolation newInter, CardMoveComponent.MoveName newName, int newStartTick) { var c = New<CardMoveComponent>(L.CardMove); c.Start = newStart; c.End = newEnd; c.Inter = newInter; c.Name = newName; c.StartTick = newStartTick; AddComponent(L.CardMove, c); }
    public void ReplaceCardMove(MoveState newStart, MoveState newEnd, IInterpolation newInter, CardMoveComponent.MoveName newName, int newStartTick) { var c = New<CardMoveComponent>(L.CardMove); c.Start = newStart; c.End = newEnd; c.Inter = newInter; c.Name = newName; c.StartTick = newStartTick; ReplaceComponent(L.CardMove, c); }
    /// <summary>
    /// Throws when no move is attached; the CardMoveRemovedListener slot below is a separate list
    /// and is not touched by this call.
    /// </summary>
    public void RemoveCardMove() => RemoveComponent(L.CardMove);
    public CardMoveFractionComponent cardMoveFraction => (CardMoveFractionComponent)GetComponent(L.CardMoveFraction);
    public bool hasCardMoveFraction => HasComponent(L.CardMoveFraction);
    /// <summary>
    /// A single float; nothing clamps it to [0, 1], so any range callers rely on must be kept by
    /// the code that writes it.
    /// </summary>
    public void AddCardMoveFraction(float newFraction) { var c = New<CardMoveFractionComponent>(L.CardMoveFraction); c.fraction = newFraction; AddComponent(L.CardMoveFraction, c); }
    public void ReplaceCardMoveFraction(float newFraction) { var c = New<CardMoveFractionComponent>(L.CardMoveFraction); c.fraction = newFraction; ReplaceComponent(L.CardMoveFraction, c); }
    public void RemoveCardMoveFraction() => RemoveComponent(L.CardMoveFraction);
    public CardMoveListenerComponent cardMoveListener => (CardMoveListenerComponent)GetComponent(L.CardMoveListener);
    public bool hasCardMoveListener => HasComponent(L.CardMoveListener);
    /// <summary>
    /// Installs a whole CardMoveListener list; the list object is shared with the caller, so the
    /// single-listener overloads later change the caller's list too.
    /// </summary>
    public void AddCardMoveListener(List<ICardMoveListener> newValue) { var c = New<CardMoveListenerComponent>(L.CardMoveListener); c.value = newValue; AddComponent(L.CardMoveListener, c); }
    public void ReplaceCardMoveListener(List<ICardMoveListener> newValue) { var c = New<CardMoveListenerComponent>(L.CardMoveListener); c.value = newValue; ReplaceComponent(L.CardMoveListener, c); }
    public void RemoveCardMoveListener() => RemoveComponent(L.CardMoveListener);
    /// <summary>
    /// Appends to the existing CardMoveListener list when there is one and otherwise starts a new
    /// list of one; either way the listener lands at the end, after those already registered.
    /// </summary>
    public void AddCardMoveListener(ICardMoveListener value) { var listeners = hasCardMoveListener ? cardMoveListener.value : new List<ICardMoveListener>(); listeners.Add(value); ReplaceCardMoveListener(listeners); }
    /// <summary>
    /// Throws through the getter when no CardMoveListener is attached. Example: the list [A] and a
    /// call for B leaves [A] unchanged yet still replaces the component, raising an event although
    /// nothing was removed.
    /// </summary>
    public void RemoveCardMoveListener(ICardMoveListener value, bool forceRemoval = true) { var listeners = cardMoveListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveCardMoveListener(); else ReplaceCardMoveListener(listeners); }
    public CardMoveRemovedListenerComponent cardMoveRemovedListener => (CardMoveRemovedListenerComponent)GetComponent(L.CardMoveRemovedListener);
    public bool hasCardMoveRemovedListener => HasComponent(L.CardMoveRemovedListener);
    /// <summary>
    /// Holds listeners for the removal of CardMove in a separate slot; attaching or detaching this
    /// slot does not affect the CardMove component itself.
    /// </summary>
    public void AddCardMoveRemovedListener(List<ICardMoveRemovedListener> newValue) { var c = New<CardMoveRemovedListenerComponent>(L.CardMoveRemovedListener); c.value = newValue; AddComponent(L.CardMoveRemovedListener, c); }
    public void ReplaceCardMoveRemovedListener(List<ICardMoveRemovedListener> newValue) { var c = New<CardMoveRemovedListenerComponent>(L.CardMoveRemovedListener); c.value = newValue; ReplaceComponent(L.CardMoveRemovedListener, c); }
    public void RemoveCardMoveRemovedListener() => RemoveComponent(L.CardMoveRemovedListener);
    /// <summary>
    /// Registering the same listener object twice stores it twice, and a single
    /// RemoveCardMoveRemovedListener call then takes out only the first copy.
    /// </summary>
    public void AddCardMoveRemovedListener(ICardMoveRemovedListener value) { var listeners = hasCardMoveRemovedListener ? cardMoveRemovedListener.value : new List<ICardMoveRemovedListener>(); listeners.Add(value); ReplaceCardMoveRemovedListener(listeners); }
    /// <summary>
    /// With forceRemoval false the slot stays even at zero listeners. Example: [A] minus A leaves
    /// an empty list attached, and a later call with forceRemoval true for any value finds the
    /// count at zero and removes the slot.
    /// </summary>
    public void RemoveCardMoveRemovedListener(ICardMoveRemovedListener value, bool forceRemoval = true) { var listeners = cardMoveRemovedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveCardMoveRemovedListener(); else ReplaceCardMoveRemovedListener(listeners); }
    static readonly CardPileComponent cardPileComponent = new CardPileComponent();
    /// <summary>
    /// A marker toggled through SetFlag; the pile's card ids live in the separate CardsInPile slot,
    /// which this flag neither creates nor clears.
    /// </summary>
    public bool isCardPile { get => HasComponent(L.CardPile); set => SetFlag(L.CardPile, cardPileComponent, value); }
    public CardsInPileComponent cardsInPile => (CardsInPileComponent)GetComponent(L.CardsInPile);
    public bool hasCardsInPile => HasComponent(L.CardsInPile);
    /// <summary>
    /// Keeps the EntityID array in the order given and by reference; the ids are plain values, so
    /// nothing here updates them when the entities they name change or go away.
    /// </summary>
    public void AddCardsInPile(EntityID[] newCardEntityIDs) { var c = New<CardsInPileComponent>(L.CardsInPile); c.CardEntityIDs = newCardEntityIDs; AddComponent(L.CardsInPile, c); }
    public void ReplaceCardsInPile(EntityID[] newCardEntityIDs) { var c = New<CardsInPileComponent>(L.CardsInPile); c.CardEntityIDs = newCardEntityIDs; ReplaceComponent(L.CardsInPile, c); }
    public void RemoveCardsInPile() => RemoveComponent(L.CardsInPile);
    public ChannellingComponent channelling => (ChannellingComponent)GetComponent(L.Channelling);
    public bool hasChannelling => HasComponent(L.Channelling);
    /// <summary>
    /// An int counter; to change it, read channelling.value, compute the new number and pass it to
    /// ReplaceChannelling.
    /// </summary>
    public void AddChannelling(int newValue) { var c = New<ChannellingComponent>(L.Channelling); c.value = newValue; AddComponent(L.Channelling, c); }
    public void ReplaceChannelling(int newValue) { var c = New<ChannellingComponent>(L.Channelling); c.value = newValue; ReplaceComponent(L.Channelling, c); }
    public void RemoveChannelling() => RemoveComponent(L.Channelling);
    public ChooseRoomComponent chooseRoom => (ChooseRoomComponent)GetComponent(L.ChooseRoom);
    public bool hasChooseRoom => HasComponent(L.ChooseRoom);
    /// <summary>
    /// Holds the room choices as an array kept by reference; a zero-length array still makes
    /// hasChooseRoom true.
    /// </summary>
    public void AddChooseRoom(RoomChoiceData[] newChoices) { var c = New<ChooseRoomComponent>(L.ChooseRoom); c.choices = newChoices; AddComponent(L.ChooseRoom, c); }
    public void ReplaceChooseRoom(RoomChoiceData[] newChoices) { var c = New<ChooseRoomComponent>(L.ChooseRoom); c.choices = newChoices; ReplaceComponent(L.ChooseRoom, c); }
    public void RemoveChooseRoom() => RemoveComponent(L.ChooseRoom);
    public ChosenRoomComponent chosenRoom => (ChosenRoomComponent)GetComponent(L.ChosenRoom);
    public bool hasChosenRoom => HasComponent(L.ChosenRoom);
    /// <summary>
    /// ChooseRoom and ChosenRoom are separate slots, so an entity can hold the offered choices and
    /// the picked one at the same time unless callers remove one.
    /// </summary>
    public void AddChosenRoom(RoomChoiceData newChoice) { var c = New<ChosenRoomComponent>(L.ChosenRoom); c.choice = newChoice; AddComponent(L.ChosenRoom, c); }
    public void ReplaceChosenRoom(RoomChoiceData newChoice) { var c = New<ChosenRoomComponent>(L.ChosenRoom); c.choice = newChoice; ReplaceComponent(L.ChosenRoom, c); }
    public void RemoveChosenRoom() => RemoveComponent(L.ChosenRoom);
    public CollectedGoldComponent collectedGold => (CollectedGoldComponent)GetComponent(L.CollectedGold);
    public bool hasCollectedGold => HasComponent(L.CollectedGold);
    /// <summary>
    /// Adds only when no gold count exists yet. Example: to add 5 to a stored 10, call
    /// ReplaceCollectedGold(collectedGold.value + 5), which stores 15 and raises a replaced event;
    /// AddCollectedGold there would throw.
    /// </summary>
    public void AddCollectedGold(int newValue) { var c = New<CollectedGoldComponent>(L.CollectedGold); c.value = newValue; AddComponent(L.CollectedGold, c); }
    public void ReplaceCollectedGold(int newValue) { var c = New<CollectedGoldComponent>(L.CollectedGold); c.value = newValue; ReplaceComponent(L.CollectedGold, c); }
    public void RemoveCollectedGold() => RemoveComponent(L.CollectedGold);
    public CollectedKeysComponent collectedKeys => (CollectedKeysComponent)GetComponent(L.CollectedKeys);
    public bool hasCollectedKeys => HasComponent(L.CollectedKeys);
    /// <summary>
    /// Keys follow the same int pattern as gold, in a slot of their own; the two counters never
    /// update each other.
    /// </summary>
    public void AddCollectedKeys(int newValue) { var c = New<CollectedKeysComponent>(L.CollectedKeys); c.value = newValue; AddComponent(L.CollectedKeys, c); }
    public void ReplaceCollectedKeys(int newValue) { var c = New<CollectedKeysComponent>(L.CollectedKeys); c.value = newValue; ReplaceComponent(L.CollectedKeys, c); }
    public void RemoveCollectedKeys() => RemoveComponent(L.CollectedKeys);
    static readonly CurrentUIActionComponent currentUIActionComponent = new CurrentUIActionComponent();
    /// <summary>
    /// A marker whose shared instance may sit on several entities at once; SetFlag alone does not
    /// stop two entities carrying it together.
    /// </summary>
    public bool isCurrentUIAction { get => HasComponent(L.CurrentUIAction); set => SetFlag(L.CurrentUIAction, currentUIActionComponent, value); }
    public DeckInventoryComponent deckInventory => (DeckInventoryComponent)GetComponent(L.DeckInventory);
    public bool hasDeckInventory => HasComponent(L.DeckInventory);
    /// <summary>
    /// Stores the hero class and deck id as two strings; strings are immutable, so unlike the array
    /// fields these stored values cannot change behind the component's back.
    /// </summary>
    public void AddDeckInventory(string newHeroClass, string newDeckID) { var c = New<DeckInventoryComponent>(L.DeckInventory); c.heroClass = newHeroClass; c.deckID = newDeckID; AddComponent(L.DeckInventory, c); }
    public void ReplaceDeckInventory(string newHeroClass, string newDeckID) { var c = New<DeckInventoryComponent>(L.DeckInventory); c.heroClass = newHeroClass; c.deckID = newDeckID; ReplaceComponent(L.DeckInventory, c); }
    public void RemoveDeckInventory() => RemoveComponent(L.DeckInventory);
    public DefenseValueComponent defenseValue => (DefenseValueComponent)GetComponent(L.DefenseValue);
    public bool hasDefenseValue => HasComponent(L.DefenseValue);
    /// <summary>
    /// Base defense as an int; FinalDefenseValue and DefenseValueModifier are separate slots, so
    /// replacing this one leaves them as they were.
    /// </summary>
    public void AddDefenseValue(int newValue) { var c = New<DefenseValueComponent>(L.DefenseValue); c.value = newValue; AddComponent(L.DefenseValue, c); }
    public void ReplaceDefenseValue(int newValue) { var c = New<DefenseValueComponent>(L.DefenseValue); c.value = newValue; ReplaceComponent(L.DefenseValue, c); }
    public void RemoveDefenseValue() => RemoveComponent(L.DefenseValue);
    public DefenseValueModifierComponent defenseValueModifier => (DefenseValueModifierComponent)GetComponent(L.DefenseValueModifier);
    public bool hasDefenseValueModifier => HasComponent(L.DefenseValueModifier);
    /// <summary>
    /// A single int modifier with no range check; it lives apart from DefenseValue and is not
    /// applied to it by these accessors.
    /// </summary>
    public void AddDefenseValueModifier(int newModifier) { var c = New<DefenseValueModifierComponent>(L.DefenseValueModifier); c.modifier = newModifier; AddComponent(L.DefenseValueModifier, c); }
    public void ReplaceDefenseValueModifier(int newModifier) { var c = New<DefenseValueModifierComponent>(L.DefenseValueModifier); c.modifier = newModifier; ReplaceComponent(L.DefenseValueModifier, c); }
    public void RemoveDefenseValueModifier() => RemoveComponent(L.DefenseValueModifier);
    public DepthCounterComponent depthCounter => (DepthCounterComponent)GetComponent(L.DepthCounter);
    public bool hasDepthCounter => HasComponent(L.DepthCounter);
    /// <summary>
    /// The depth counter is a plain int; the accessors neither increment it nor keep it
    /// non-negative.
    /// </summary>
    public void AddDepthCounter(int newValue) { var c = New<DepthCounterComponent>(L.DepthCounter); c.value = newValue; AddComponent(L.DepthCounter, c); }
    public void ReplaceDepthCounter(int newValue) { var c = New<DepthCounterComponent>(L.DepthCounter); c.value = newValue; ReplaceComponent(L.DepthCounter, c); }
    public void RemoveDepthCounter() => RemoveComponent(L.DepthCounter);
    static readonly DestroyedComponent destroyedComponent = new DestroyedComponent();
    /// <summary>
    /// This Destroyed marker is an ordinary component, distinct from destroying the Entitas entity
    /// itself; setting it leaves the entity enabled and its other components in place.
    /// </summary>
    public bool isDestroyed { get => HasComponent(L.Destroyed); set => SetFlag(L.Destroyed, destroyedComponent, value); }
    public DungeonRunDeckComponent dungeonRunDeck => (DungeonRunDeckComponent)GetComponent(L.DungeonRunDeck);
    public bool hasDungeonRunDeck => HasComponent(L.DungeonRunDeck);
    /// <summary>
    /// The run deck is a CardDataID array held by reference; edits must build a new array and go
    /// through ReplaceDungeonRunDeck to raise an event.
    /// </summary>
    public void AddDungeonRunDeck(CardDataID[] newCards) { var c = New<DungeonRunDeckComponent>(L.DungeonRunDeck); c.cards = newCards; AddComponent(L.DungeonRunDeck, c); }
    public void ReplaceDungeonRunDeck(CardDataID[] newCards) { var c = New<DungeonRunDeckComponent>(L.DungeonRunDeck); c.cards = newCards; ReplaceComponent(L.DungeonRunDeck, c); }
    public void RemoveDungeonRunDeck() => RemoveComponent(L.DungeonRunDeck);
    public DungeonRunStatsComponent dungeonRunStats => (DungeonRunStatsComponent)GetComponent(L.DungeonRunStats);
    public bool hasDungeonRunStats => HasComponent(L.DungeonRunStats);
    /// <summary>
    /// Takes a DungeonRunStatsV1 as the whole value; updating one stat means passing a complete
    /// value to ReplaceDungeonRunStats.
    /// </summary>
    public void AddDungeonRunStats(DungeonRunStatsV1 newValue) { var c = New<DungeonRunStatsComponent>(L.DungeonRunStats); c.value = newValue; AddComponent(L.DungeonRunStats, c); }
    public void ReplaceDungeonRunStats(DungeonRunStatsV1 newValue) { var c = New<DungeonRunStatsComponent>(L.DungeonRunStats); c.value = newValue; ReplaceComponent(L.DungeonRunStats, c); }
    public void RemoveDungeonRunStats() => RemoveComponent(L.DungeonRunStats);
    public EnemiesDefeatedComponent enemiesDefeated => (EnemiesDefeatedComponent)GetComponent(L.EnemiesDefeated);
    public bool hasEnemiesDefeated => HasComponent(L.EnemiesDefeated);
    /// <summary>
    /// Defeated enemies are stored as one CardDataID array; there is no append, so adding an enemy
    /// means copying into a longer array and replacing.
    /// </summary>
    public void AddEnemiesDefeated(CardDataID[] newEnemies) { var c = New<EnemiesDefeatedComponent>(L.EnemiesDefeated); c.enemies = newEnemies; AddComponent(L.EnemiesDefeated, c); }
    public void ReplaceEnemiesDefeated(CardDataID[] newEnemies) { var c = New<EnemiesDefeatedComponent>(L.EnemiesDefeated); c.enemies = newEnemies; ReplaceComponent(L.EnemiesDefeated, c); }
    public void RemoveEnemiesDefeated() => RemoveComponent(L.EnemiesDefeated);
    static readonly EnemyComponent enemyComponent = new EnemyComponent();
    /// <summary>
    /// Enemy is a marker with its own shared instance; toggling it does not touch isHero or isBoss.
    /// </summary>
    public bool isEnemy { get => HasComponent(L.Enemy); set => SetFlag(L.Enemy, enemyComponent, value); }
    static readonly EtherealComponent etherealComponent = new EtherealComponent();
    /// <summary>
    /// Ethereal toggles like the other markers; reading it is a presence test and never throws.
    /// </summary>
    public bool isEthereal { get => HasComponent(L.Ethereal); set => SetFlag(L.Ethereal, etherealComponent, value); }
    public FinalAttackValueComponent finalAttackValue => (FinalAttackValueComponent)GetComponent(L.FinalAttackValue);
    public bool hasFinalAttackValue => HasComponent(L.FinalAttackValue);
    /// <summary>
    /// Has the same four fields as AttackValue but its own slot, so replacing AttackValue does not
    /// refresh this one; it changes only when something replaces it explicitly.
    /// </summary>
    public void AddFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<FinalAttackValueComponent>(L.FinalAttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; AddComponent(L.FinalAttackValue, c); }
    public void ReplaceFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack) { var c = New<FinalAttackValueComponent>(L.FinalAttackValue); c.value = newValue; c.attackType = newAttackType; c.quickAttack = newQuickAttack; c.slowAttack = newSlowAttack; ReplaceComponent(L.FinalAttackValue, c); }
    public void RemoveFinalAttackValue() => RemoveComponent(L.FinalAttackValue);
    public FinalDefenseValueComponent finalDefenseValue => (FinalDefenseValueComponent)GetComponent(L.FinalDefenseValue);
    public bool hasFinalDefenseValue => HasComponent(L.FinalDefenseValue);
    /// <summary>
    /// A single int, kept apart from DefenseValue and DefenseValueModifier; these accessors never
    /// combine them.
    /// </summary>
    public void AddFinalDefenseValue(int newValue) { var c = New<FinalDefenseValueComponent>(L.FinalDefenseValue); c.value = newValue; AddComponent(L.FinalDefenseValue, c); }
    public void ReplaceFinalDefenseValue(int newValue) { var c = New<FinalDefenseValueComponent>(L.FinalDefenseValue); c.value = newValue; ReplaceComponent(L.FinalDefenseValue, c); }
    public void RemoveFinalDefenseValue() => RemoveComponent(L.FinalDefenseValue);
    public FinalSpellTargetComponent finalSpellTarget => (FinalSpellTargetComponent)GetComponent(L.FinalSpellTarget);
    public bool hasFinalSpellTarget => HasComponent(L.FinalSpellTarget);
    /// <summary>
    /// Stores a SpellTarget with quickCast and slowCast flags; like the attack flags, both are kept
    /// as given with no check between them.
    /// </summary>
    public void AddFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast) { var c = New<FinalSpellTargetComponent>(L.FinalSpellTarget); c.spellTarget = newSpellTarget; c.quickCast = newQuickCast; c.slowCast = newSlowCast; AddComponent(L.FinalSpellTarget, c); }
    public void ReplaceFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast) { var c = New<FinalSpellTargetComponent>(L.FinalSpellTarget); c.spellTarget = newSpellTarget; c.quickCast = newQuickCast; c.slowCast = newSlowCast; ReplaceComponent(L.FinalSpellTarget, c); }
    public void RemoveFinalSpellTarget() => RemoveComponent(L.FinalSpellTarget);
    public FloorComponent floor => (FloorComponent)GetComponent(L.Floor);
    public bool hasFloor => HasComponent(L.Floor);
    /// <summary>
    /// Holds the current floor number and the total; nothing here checks that floor is below
    /// numFloors or that either is positive.
    /// </summary>
    public void AddFloor(int newFloor, int newNumFloors) { var c = New<FloorComponent>(L.Floor); c.floor = newFloor; c.numFloors = newNumFloors; AddComponent(L.Floor, c); }
    public void ReplaceFloor(int newFloor, int newNumFloors) { var c = New<FloorComponent>(L.Floor); c.floor = newFloor; c.numFloors = newNumFloors; ReplaceComponent(L.Floor, c); }
    public void RemoveFloor() => RemoveComponent(L.Floor);
    public FloorSeedComponent floorSeed => (FloorSeedComponent)GetComponent(L.FloorSeed);
    public bool hasFloorSeed => HasComponent(L.FloorSeed);
    /// <summary>
    /// An int seed; MyRandom's constructor and DeriveSeed both take an int, so the value can feed
    /// them directly, and there equal seeds give equal sequences.
    /// </summary>
    public void AddFloorSeed(int newSeed) { var c = New<FloorSeedComponent>(L.FloorSeed); c.seed = newSeed; AddComponent(L.FloorSeed, c); }
    public void ReplaceFloorSeed(int newSeed) { var c = New<FloorSeedComponent>(L.FloorSeed); c.seed = newSeed; ReplaceComponent(L.FloorSeed, c); }
    public void RemoveFloorSeed() => RemoveComponent(L.FloorSeed);
    static readonly FloorWonComponent floorWonComponent = new FloorWonComponent();
    /// <summary>
    /// FloorWon is toggled through SetFlag; it carries no data, so it cannot record which floor was
    /// won.
    /// </summary>
    public bool isFloorWon { get => HasComponent(L.FloorWon); set => SetFlag(L.FloorWon, floorWonComponent, value); }
    public ForcedNextMezzanineNumberComponent forcedNextMezzanineNumber => (ForcedNextMezzanineNumberComponent)GetComponent(L.ForcedNextMezzanineNumber);
    public bool hasForcedNextMezzanineNumber => HasComponent(L.ForcedNextMezzanineNumber);
    /// <summary>
    /// Holds one int; hasForcedNextMezzanineNumber reports presence, not value, so a stored zero
    /// still counts as present.
    /// </summary>
    public void AddForcedNextMezzanineNumber(int newNextMezzanineNumber) { var c = New<ForcedNextMezzanineNumberComponent>(L.ForcedNextMezzanineNumber); c.nextMezzanineNumber = newNextMezzanineNumber; AddComponent(L.ForcedNextMezzanineNumber, c); }
    public void ReplaceForcedNextMezzanineNumber(int newNextMezzanineNumber) { var c = New<ForcedNextMezzanineNumberComponent>(L.ForcedNextMezzanineNumber); c.nextMezzanineNumber = newNextMezzanineNumber; ReplaceComponent(L.ForcedNextMezzanineNumber, c); }
    public void RemoveForcedNextMezzanineNumber() => RemoveComponent(L.ForcedNextMezzanineNumber);
    public GameActionDataListenerComponent gameActionDataListener => (GameActionDataListenerComponent)GetComponent(L.GameActionDataListener);
    public bool hasGameActionDataListener => HasComponent(L.GameActionDataListener);
    /// <summary>
    /// Starts the slot with a list that may already hold several listeners, in one step and with
    /// one added event instead of one per listener.
    /// </summary>
    public void AddGameActionDataListener(List<IGameActionDataListener> newValue) { var c = New<GameActionDataListenerComponent>(L.GameActionDataListener); c.value = newValue; AddComponent(L.GameActionDataListener, c); }
    public void ReplaceGameActionDataListener(List<IGameActionDataListener> newValue) { var c = New<GameActionDataListenerComponent>(L.GameActionDataListener); c.value = newValue; ReplaceComponent(L.GameActionDataListener, c); }
    public void RemoveGameActionDataListener() => RemoveComponent(L.GameActionDataListener);
    /// <summary>
    /// When the slot is empty this creates the list and attaches it through Replace; Entitas then
    /// raises an added event for the first listener and replaced events for later ones.
    /// </summary>
    public void AddGameActionDataListener(IGameActionDataListener value) { var listeners = hasGameActionDataListener ? gameActionDataListener.value : new List<IGameActionDataListener>(); listeners.Add(value); ReplaceGameActionDataListener(listeners); }
    /// <summary>
    /// A value that was never registered leaves the list as it is, yet the component is still
    /// replaced, or removed if the list was already empty and forceRemoval is true.
    /// </summary>
    public void RemoveGameActionDataListener(IGameActionDataListener value, bool forceRemoval = true) { var listeners = gameActionDataListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameActionDataListener(); else ReplaceGameActionDataListener(listeners); }
    public GameAnyRoomClearedListenerComponent gameAnyRoomClearedListener => (GameAnyRoomClearedListenerComponent)GetComponent(L.GameAnyRoomClearedListener);
    public bool hasGameAnyRoomClearedListener => HasComponent(L.GameAnyRoomClearedListener);
    /// <summary>
    /// Room-cleared listeners for any room share one list per entity; the List object stays the
    /// same across single adds and removes, and only the component wrapping it changes.
    /// </summary>
    public void AddGameAnyRoomClearedListener(List<IGameAnyRoomClearedListener> newValue) { var c = New<GameAnyRoomClearedListenerComponent>(L.GameAnyRoomClearedListener); c.value = newValue; AddComponent(L.GameAnyRoomClearedListener, c); }
    public void ReplaceGameAnyRoomClearedListener(List<IGameAnyRoomClearedListener> newValue) { var c = New<GameAnyRoomClearedListenerComponent>(L.GameAnyRoomClearedListener); c.value = newValue; ReplaceComponent(L.GameAnyRoomClearedListener, c); }
    public void RemoveGameAnyRoomClearedListener() => RemoveComponent(L.GameAnyRoomClearedListener);
    /// <summary>
    /// Registration order is kept, since List.Add appends at the end.
    /// </summary>
    public void AddGameAnyRoomClearedListener(IGameAnyRoomClearedListener value) { var listeners = hasGameAnyRoomClearedListener ? gameAnyRoomClearedListener.value : new List<IGameAnyRoomClearedListener>(); listeners.Add(value); ReplaceGameAnyRoomClearedListener(listeners); }
    /// <summary>
    /// Example: [A, B, A] minus A gives [B, A]; only the first A goes, and the second needs another
    /// call.
    /// </summary>
    public void RemoveGameAnyRoomClearedListener(IGameAnyRoomClearedListener value, bool forceRemoval = true) { var listeners = gameAnyRoomClearedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameAnyRoomClearedListener(); else ReplaceGameAnyRoomClearedListener(listeners); }
    public GameAttackValueListenerComponent gameAttackValueListener => (GameAttackValueListenerComponent)GetComponent(L.GameAttackValueListener);
    public bool hasGameAttackValueListener => HasComponent(L.GameAttackValueListener);
    /// <summary>
    /// The list overload and the single-listener overload differ only by parameter type; passing a
    /// List of IGameAttackValueListener picks this one and throws if the slot is already filled.
    /// </summary>
    public void AddGameAttackValueListener(List<IGameAttackValueListener> newValue) { var c = New<GameAttackValueListenerComponent>(L.GameAttackValueListener); c.value = newValue; AddComponent(L.GameAttackValueListener, c); }
    public void ReplaceGameAttackValueListener(List<IGameAttackValueListener> newValue) { var c = New<GameAttackValueListenerComponent>(L.GameAttackValueListener); c.value = newValue; ReplaceComponent(L.GameAttackValueListener, c); }
    public void RemoveGameAttackValueListener() => RemoveComponent(L.GameAttackValueListener);
    /// <summary>
    /// Example: an attached [A] plus B gives [A, B] in the same List object, then a new pooled
    /// component wrapping it replaces the old one.
    /// </summary>
    public void AddGameAttackValueListener(IGameAttackValueListener value) { var listeners = hasGameAttackValueListener ? gameAttackValueListener.value : new List<IGameAttackValueListener>(); listeners.Add(value); ReplaceGameAttackValueListener(listeners); }
    /// <summary>
    /// Calling this when no GameAttackValueListener slot exists throws from the getter, so callers
    /// that may not have registered must check hasGameAttackValueListener first.
    /// </summary>
    public void RemoveGameAttackValueListener(IGameAttackValueListener value, bool forceRemoval = true) { var listeners = gameAttackValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameAttackValueListener(); else ReplaceGameAttackValueListener(listeners); }
    public GameAttackValueModifierListenerComponent gameAttackValueModifierListener => (GameAttackValueModifierListenerComponent)GetComponent(L.GameAttackValueModifierListener);
    public bool hasGameAttackValueModifierListener => HasComponent(L.GameAttackValueModifierListener);
    public void AddGameAttackValueModifierListener(List<IGameAttackValueModifierListener> newValue) { var c = New<GameAttackValueModifierListenerComponent>(L.GameAttackValueModifierListener); c.value = newValue; AddComponent(L.GameAttackValueModifierListener, c); }
    /// <summary>
    /// Replacing the whole list clears and refills the listeners with one event, while
    /// RemoveGameAttackValueModifierListener() with no argument drops the slot entirely.
    /// </summary>
    public void ReplaceGameAttackValueModifierListener(List<IGameAttackValueModifierListener> newValue) { var c = New<GameAttackValueModifierListenerComponent>(L.GameAttackValueModifierListener); c.value = newValue; ReplaceComponent(L.GameAttackValueModifierListener, c); }
    public void RemoveGameAttackValueModifierListener() => RemoveComponent(L.GameAttackValueModifierListener);
    /// <summary>
    /// Modifier listeners have their own slot, separate from the plain attack-value listeners, so
    /// registering here does not register for AttackValue.
    /// </summary>
    public void AddGameAttackValueModifierListener(IGameAttackValueModifierListener value) { var listeners = hasGameAttackValueModifierListener ? gameAttackValueModifierListener.value : new List<IGameAttackValueModifierListener>(); listeners.Add(value); ReplaceGameAttackValueModifierListener(listeners); }
    /// <summary>
    /// Leaving forceRemoval at its default means the slot disappears with the last listener, after
    /// which hasGameAttackValueModifierListener turns false.
    /// </summary>
    public void RemoveGameAttackValueModifierListener(IGameAttackValueModifierListener value, bool forceRemoval = true) { var listeners = gameAttackValueModifierListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameAttackValueModifierListener(); else ReplaceGameAttackValueModifierListener(listeners); }
    public GameBoardLocationListenerComponent gameBoardLocationListener => (GameBoardLocationListenerComponent)GetComponent(L.GameBoardLocationListener);
    public bool hasGameBoardLocationListener => HasComponent(L.GameBoardLocationListener);
    /// <summary>
    /// Board-location listeners are stored per entity as a List; a list passed here becomes the
    /// live list that the single overloads later change.
    /// </summary>
    public void AddGameBoardLocationListener(List<IGameBoardLocationListener> newValue) { var c = New<GameBoardLocationListenerComponent>(L.GameBoardLocationListener); c.value = newValue; AddComponent(L.GameBoardLocationListener, c); }
    public void ReplaceGameBoardLocationListener(List<IGameBoardLocationListener> newValue) { var c = New<GameBoardLocationListenerComponent>(L.GameBoardLocationListener); c.value = newValue; ReplaceComponent(L.GameBoardLocationListener, c); }
    public void RemoveGameBoardLocationListener() => RemoveComponent(L.GameBoardLocationListener);
    /// <summary>
    /// If the slot exists, the new listener joins the same List the component already holds; no
    /// copy is made before appending.
    /// </summary>
    public void AddGameBoardLocationListener(IGameBoardLocationListener value) { var listeners = hasGameBoardLocationListener ? gameBoardLocationListener.value : new List<IGameBoardLocationListener>(); listeners.Add(value); ReplaceGameBoardLocationListener(listeners); }
    /// <summary>
    /// Example: [A, B] minus B with forceRemoval false gives [A]; since the count is not zero, the
    /// result is the same as with true.
    /// </summary>
    public void RemoveGameBoardLocationListener(IGameBoardLocationListener value, bool forceRemoval = true) { var listeners = gameBoardLocationListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameBoardLocationListener(); else ReplaceGameBoardLocationListener(listeners); }
    public GameCardActiveListenerComponent gameCardActiveListener => (GameCardActiveListenerComponent)GetComponent(L.GameCardActiveListener);
    public bool hasGameCardActiveListener => HasComponent(L.GameCardActiveListener);
    /// <summary>
    /// Card-active listeners and card-active-removed listeners are kept in two slots; a listener
    /// that wants both must be registered in each.
    /// </summary>
    public void AddGameCardActiveListener(List<IGameCardActiveListener> newValue) { var c = New<GameCardActiveListenerComponent>(L.GameCardActiveListener); c.value = newValue; AddComponent(L.GameCardActiveListener, c); }
    public void ReplaceGameCardActiveListener(List<IGameCardActiveListener> newValue) { var c = New<GameCardActiveListenerComponent>(L.GameCardActiveListener); c.value = newValue; ReplaceComponent(L.GameCardActiveListener, c); }
    public void RemoveGameCardActiveListener() => RemoveComponent(L.GameCardActiveListener);
    /// <summary>
    /// The first registration on an entity creates a new List and attaches it; later ones reuse
    /// that list.
    /// </summary>
    public void AddGameCardActiveListener(IGameCardActiveListener value) { var listeners = hasGameCardActiveListener ? gameCardActiveListener.value : new List<IGameCardActiveListener>(); listeners.Add(value); ReplaceGameCardActiveListener(listeners); }
    /// <summary>
    /// Removal reads gameCardActiveListener, so the slot must exist; an absent slot makes this call
    /// throw rather than do nothing.
    /// </summary>
    public void RemoveGameCardActiveListener(IGameCardActiveListener value, bool forceRemoval = true) { var listeners = gameCardActiveListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCardActiveListener(); else ReplaceGameCardActiveListener(listeners); }
    public GameCardActiveRemovedListenerComponent gameCardActiveRemovedListener => (GameCardActiveRemovedListenerComponent)GetComponent(L.GameCardActiveRemovedListener);
    public bool hasGameCardActiveRemovedListener => HasComponent(L.GameCardActiveRemovedListener);
    public void AddGameCardActiveRemovedListener(List<IGameCardActiveRemovedListener> newValue) { var c = New<GameCardActiveRemovedListenerComponent>(L.GameCardActiveRemovedListener); c.value = newValue; AddComponent(L.GameCardActiveRemovedListener, c); }
    public void ReplaceGameCardActiveRemovedListener(List<IGameCardActiveRemovedListener> newValue) { var c = New<GameCardActiveRemovedListenerComponent>(L.GameCardActiveRemovedListener); c.value = newValue; ReplaceComponent(L.GameCardActiveRemovedListener, c); }
    public void RemoveGameCardActiveRemovedListener() => RemoveComponent(L.GameCardActiveRemovedListener);
    /// <summary>
    /// Registering here leaves the CardActive component itself untouched; only the listener slot
    /// changes.
    /// </summary>
    public void AddGameCardActiveRemovedListener(IGameCardActiveRemovedListener value) { var listeners = hasGameCardActiveRemovedListener ? gameCardActiveRemovedListener.value : new List<IGameCardActiveRemovedListener>(); listeners.Add(value); ReplaceGameCardActiveRemovedListener(listeners); }
    /// <summary>
    /// After the last listener goes with forceRemoval true, hasGameCardActiveRemovedListener is
    /// false and a further removal call throws from the getter.
    /// </summary>
    public void RemoveGameCardActiveRemovedListener(IGameCardActiveRemovedListener value, bool forceRemoval = true) { var listeners = gameCardActiveRemovedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCardActiveRemovedListener(); else ReplaceGameCardActiveRemovedListener(listeners); }
    public GameCardAreaListenerComponent gameCardAreaListener => (GameCardAreaListenerComponent)GetComponent(L.GameCardAreaListener);
    public bool hasGameCardAreaListener => HasComponent(L.GameCardAreaListener);
    public void AddGameCardAreaListener(List<IGameCardAreaListener> newValue) { var c = New<GameCardAreaListenerComponent>(L.GameCardAreaListener); c.value = newValue; AddComponent(L.GameCardAreaListener, c); }
    public void ReplaceGameCardAreaListener(List<IGameCardAreaListener> newValue) { var c = New<GameCardAreaListenerComponent>(L.GameCardAreaListener); c.value = newValue; ReplaceComponent(L.GameCardAreaListener, c); }
    public void RemoveGameCardAreaListener() => RemoveComponent(L.GameCardAreaListener);
    /// <summary>
    /// Example: with no slot, adding A gives [A] and adding B then gives [A, B]; both calls go
    /// through ReplaceGameCardAreaListener.
    /// </summary>
    public void AddGameCardAreaListener(IGameCardAreaListener value) { var listeners = hasGameCardAreaListener ? gameCardAreaListener.value : new List<IGameCardAreaListener>(); listeners.Add(value); ReplaceGameCardAreaListener(listeners); }
    /// <summary>
    /// The method does not report whether the listener was found, since the bool result of
    /// List.Remove is discarded.
    /// </summary>
    public void RemoveGameCardAreaListener(IGameCardAreaListener value, bool forceRemoval = true) { var listeners = gameCardAreaListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCardAreaListener(); else ReplaceGameCardAreaListener(listeners); }
    public GameCardsInPileListenerComponent gameCardsInPileListener => (GameCardsInPileListenerComponent)GetComponent(L.GameCardsInPileListener);
    public bool hasGameCardsInPileListener => HasComponent(L.GameCardsInPileListener);
    public void AddGameCardsInPileListener(List<IGameCardsInPileListener> newValue) { var c = New<GameCardsInPileListenerComponent>(L.GameCardsInPileListener); c.value = newValue; AddComponent(L.GameCardsInPileListener, c); }
    public void ReplaceGameCardsInPileListener(List<IGameCardsInPileListener> newValue) { var c = New<GameCardsInPileListenerComponent>(L.GameCardsInPileListener); c.value = newValue; ReplaceComponent(L.GameCardsInPileListener, c); }
    public void RemoveGameCardsInPileListener() => RemoveComponent(L.GameCardsInPileListener);
    /// <summary>
    /// The same listener object can be registered on many entities; each entity holds its own List,
    /// so removing it from one leaves the others.
    /// </summary>
    public void AddGameCardsInPileListener(IGameCardsInPileListener value) { var listeners = hasGameCardsInPileListener ? gameCardsInPileListener.value : new List<IGameCardsInPileListener>(); listeners.Add(value); ReplaceGameCardsInPileListener(listeners); }
    /// <summary>
    /// Drops the first match, then either detaches the slot or re-attaches the shortened list; the
    /// List object itself survives in both branches.
    /// </summary>
    public void RemoveGameCardsInPileListener(IGameCardsInPileListener value, bool forceRemoval = true) { var listeners = gameCardsInPileListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCardsInPileListener(); else ReplaceGameCardsInPileListener(listeners); }
    public GameChannellingListenerComponent gameChannellingListener => (GameChannellingListenerComponent)GetComponent(L.GameChannellingListener);
    public bool hasGameChannellingListener => HasComponent(L.GameChannellingListener);
    public void AddGameChannellingListener(List<IGameChannellingListener> newValue) { var c = New<GameChannellingListenerComponent>(L.GameChannellingListener); c.value = newValue; AddComponent(L.GameChannellingListener, c); }
    public void ReplaceGameChannellingListener(List<IGameChannellingListener> newValue) { var c = New<GameChannellingListenerComponent>(L.GameChannellingListener); c.value = newValue; ReplaceComponent(L.GameChannellingListener, c); }
    public void RemoveGameChannellingListener() => RemoveComponent(L.GameChannellingListener);
    /// <summary>
    /// Registration never fails on an entity lacking the slot, because Replace adds the component
    /// when the slot is empty.
    /// </summary>
    public void AddGameChannellingListener(IGameChannellingListener value) { var listeners = hasGameChannellingListener ? gameChannellingListener.value : new List<IGameChannellingListener>(); listeners.Add(value); ReplaceGameChannellingListener(listeners); }
    /// <summary>
    /// forceRemoval only matters when the list ends up empty; for a non-empty result both values
    /// re-attach the list.
    /// </summary>
    public void RemoveGameChannellingListener(IGameChannellingListener value, bool forceRemoval = true) { var listeners = gameChannellingListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameChannellingListener(); else ReplaceGameChannellingListener(listeners); }
    public GameCollectedGoldListenerComponent gameCollectedGoldListener => (GameCollectedGoldListenerComponent)GetComponent(L.GameCollectedGoldListener);
    public bool hasGameCollectedGoldListener => HasComponent(L.GameCollectedGoldListener);
    /// <summary>
    /// Attaching a list here raises one added event for the whole list; registering each listener
    /// one by one instead raises an added event for the first and replaced events for the rest.
    /// </summary>
    public void AddGameCollectedGoldListener(List<IGameCollectedGoldListener> newValue) { var c = New<GameCollectedGoldListenerComponent>(L.GameCollectedGoldListener); c.value = newValue; AddComponent(L.GameCollectedGoldListener, c); }
    public void ReplaceGameCollectedGoldListener(List<IGameCollectedGoldListener> newValue) { var c = New<GameCollectedGoldListenerComponent>(L.GameCollectedGoldListener); c.value = newValue; ReplaceComponent(L.GameCollectedGoldListener, c); }
    public void RemoveGameCollectedGoldListener() => RemoveComponent(L.GameCollectedGoldListener);
    /// <summary>
    /// A listener object already present is appended again, so it would appear twice in the gold
    /// listener list.
    /// </summary>
    public void AddGameCollectedGoldListener(IGameCollectedGoldListener value) { var listeners = hasGameCollectedGoldListener ? gameCollectedGoldListener.value : new List<IGameCollectedGoldListener>(); listeners.Add(value); ReplaceGameCollectedGoldListener(listeners); }
    /// <summary>
    /// Example: [A] minus A with the default forceRemoval removes the slot, so a later
    /// AddGameCollectedGoldListener(B) starts a fresh list [B].
    /// </summary>
    public void RemoveGameCollectedGoldListener(IGameCollectedGoldListener value, bool forceRemoval = true) { var listeners = gameCollectedGoldListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCollectedGoldListener(); else ReplaceGameCollectedGoldListener(listeners); }
    public GameCollectedKeysListenerComponent gameCollectedKeysListener => (GameCollectedKeysListenerComponent)GetComponent(L.GameCollectedKeysListener);
    public bool hasGameCollectedKeysListener => HasComponent(L.GameCollectedKeysListener);
    public void AddGameCollectedKeysListener(List<IGameCollectedKeysListener> newValue) { var c = New<GameCollectedKeysListenerComponent>(L.GameCollectedKeysListener); c.value = newValue; AddComponent(L.GameCollectedKeysListener, c); }
    public void ReplaceGameCollectedKeysListener(List<IGameCollectedKeysListener> newValue) { var c = New<GameCollectedKeysListenerComponent>(L.GameCollectedKeysListener); c.value = newValue; ReplaceComponent(L.GameCollectedKeysListener, c); }
    public void RemoveGameCollectedKeysListener() => RemoveComponent(L.GameCollectedKeysListener);
    /// <summary>
    /// Key listeners live in their own slot, so registering for gold does not register for keys or
    /// the reverse.
    /// </summary>
    public void AddGameCollectedKeysListener(IGameCollectedKeysListener value) { var listeners = hasGameCollectedKeysListener ? gameCollectedKeysListener.value : new List<IGameCollectedKeysListener>(); listeners.Add(value); ReplaceGameCollectedKeysListener(listeners); }
    /// <summary>
    /// If the entity never had key listeners this throws from the getter instead of returning
    /// quietly.
    /// </summary>
    public void RemoveGameCollectedKeysListener(IGameCollectedKeysListener value, bool forceRemoval = true) { var listeners = gameCollectedKeysListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameCollectedKeysListener(); else ReplaceGameCollectedKeysListener(listeners); }
    public GameDefenseValueListenerComponent gameDefenseValueListener => (GameDefenseValueListenerComponent)GetComponent(L.GameDefenseValueListener);
    public bool hasGameDefenseValueListener => HasComponent(L.GameDefenseValueListener);
    /// <summary>
    /// Throws when the slot is already filled; the single-listener overload is the one that merges
    /// into an existing list.
    /// </summary>
    public void AddGameDefenseValueListener(List<IGameDefenseValueListener> newValue) { var c = New<GameDefenseValueListenerComponent>(L.GameDefenseValueListener); c.value = newValue; AddComponent(L.GameDefenseValueListener, c); }
    public void ReplaceGameDefenseValueListener(List<IGameDefenseValueListener> newValue) { var c = New<GameDefenseValueListenerComponent>(L.GameDefenseValueListener); c.value = newValue; ReplaceComponent(L.GameDefenseValueListener, c); }
    public void RemoveGameDefenseValueListener() => RemoveComponent(L.GameDefenseValueListener);
    /// <summary>
    /// Appends to the live list and then replaces the component, so any code holding the old
    /// component sees the new listener too, because both wrap one List.
    /// </summary>
    public void AddGameDefenseValueListener(IGameDefenseValueListener value) { var listeners = hasGameDefenseValueListener ? gameDefenseValueListener.value : new List<IGameDefenseValueListener>(); listeners.Add(value); ReplaceGameDefenseValueListener(listeners); }
    /// <summary>
    /// Example: [A, B, C] minus B gives [A, C] with order kept, then a Replace.
    /// </summary>
    public void RemoveGameDefenseValueListener(IGameDefenseValueListener value, bool forceRemoval = true) { var listeners = gameDefenseValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameDefenseValueListener(); else ReplaceGameDefenseValueListener(listeners); }
    public GameDefenseValueModifierListenerComponent gameDefenseValueModifierListener => (GameDefenseValueModifierListenerComponent)GetComponent(L.GameDefenseValueModifierListener);
    public bool hasGameDefenseValueModifierListener => HasComponent(L.GameDefenseValueModifierListener);
    /// <summary>
    /// Defense-modifier listeners are separate from defense-value listeners; each needs its own
    /// registration.
    /// </summary>
    public void AddGameDefenseValueModifierListener(List<IGameDefenseValueModifierListener> newValue) { var c = New<GameDefenseValueModifierListenerComponent>(L.GameDefenseValueModifierListener); c.value = newValue; AddComponent(L.GameDefenseValueModifierListener, c); }
    public void ReplaceGameDefenseValueModifierListener(List<IGameDefenseValueModifierListener> newValue) { var c = New<GameDefenseValueModifierListenerComponent>(L.GameDefenseValueModifierListener); c.value = newValue; ReplaceComponent(L.GameDefenseValueModifierListener, c); }
    public void RemoveGameDefenseValueModifierListener() => RemoveComponent(L.GameDefenseValueModifierListener);
    /// <summary>
    /// The new listener is placed after all earlier ones in the list.
    /// </summary>
    public void AddGameDefenseValueModifierListener(IGameDefenseValueModifierListener value) { var listeners = hasGameDefenseValueModifierListener ? gameDefenseValueModifierListener.value : new List<IGameDefenseValueModifierListener>(); listeners.Add(value); ReplaceGameDefenseValueModifierListener(listeners); }
    /// <summary>
    /// With forceRemoval false and the last listener removed, an empty list stays attached and
    /// hasGameDefenseValueModifierListener still reports true.
    /// </summary>
    public void RemoveGameDefenseValueModifierListener(IGameDefenseValueModifierListener value, bool forceRemoval = true) { var listeners = gameDefenseValueModifierListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameDefenseValueModifierListener(); else ReplaceGameDefenseValueModifierListener(listeners); }
    public GameDestroyedListenerComponent gameDestroyedListener => (GameDestroyedListenerComponent)GetComponent(L.GameDestroyedListener);
    public bool hasGameDestroyedListener => HasComponent(L.GameDestroyedListener);
    public void AddGameDestroyedListener(List<IGameDestroyedListener> newValue) { var c = New<GameDestroyedListenerComponent>(L.GameDestroyedListener); c.value = newValue; AddComponent(L.GameDestroyedListener, c); }
    public void ReplaceGameDestroyedListener(List<IGameDestroyedListener> newValue) { var c = New<GameDestroyedListenerComponent>(L.GameDestroyedListener); c.value = newValue; ReplaceComponent(L.GameDestroyedListener, c); }
    public void RemoveGameDestroyedListener() => RemoveComponent(L.GameDestroyedListener);
    /// <summary>
    /// Listeners for the Destroyed marker are attached like any other list; toggling isDestroyed
    /// does not add or remove this slot.
    /// </summary>
    public void AddGameDestroyedListener(IGameDestroyedListener value) { var listeners = hasGameDestroyedListener ? gameDestroyedListener.value : new List<IGameDestroyedListener>(); listeners.Add(value); ReplaceGameDestroyedListener(listeners); }
    /// <summary>
    /// Removal needs the slot to exist, so detaching a listener from an entity that never
    /// registered one throws.
    /// </summary>
    public void RemoveGameDestroyedListener(IGameDestroyedListener value, bool forceRemoval = true) { var listeners = gameDestroyedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameDestroyedListener(); else ReplaceGameDestroyedListener(listeners); }
    public GameDungeonRunStatsListenerComponent gameDungeonRunStatsListener => (GameDungeonRunStatsListenerComponent)GetComponent(L.GameDungeonRunStatsListener);
    public bool hasGameDungeonRunStatsListener => HasComponent(L.GameDungeonRunStatsListener);
    /// <summary>
    /// Run-stats listeners are held per entity; the list passed here is kept by reference and
    /// shared with the caller.
    /// </summary>
    public void AddGameDungeonRunStatsListener(List<IGameDungeonRunStatsListener> newValue) { var c = New<GameDungeonRunStatsListenerComponent>(L.GameDungeonRunStatsListener); c.value = newValue; AddComponent(L.GameDungeonRunStatsListener, c); }
    public void ReplaceGameDungeonRunStatsListener(List<IGameDungeonRunStatsListener> newValue) { var c = New<GameDungeonRunStatsListenerComponent>(L.GameDungeonRunStatsListener); c.value = newValue; ReplaceComponent(L.GameDungeonRunStatsListener, c); }
    public void RemoveGameDungeonRunStatsListener() => RemoveComponent(L.GameDungeonRunStatsListener);
    /// <summary>
    /// First registration creates the slot through Replace; later ones grow the same List.
    /// </summary>
    public void AddGameDungeonRunStatsListener(IGameDungeonRunStatsListener value) { var listeners = hasGameDungeonRunStatsListener ? gameDungeonRunStatsListener.value : new List<IGameDungeonRunStatsListener>(); listeners.Add(value); ReplaceGameDungeonRunStatsListener(listeners); }
    /// <summary>
    /// Example: [A, B] minus C leaves [A, B] and still replaces the component.
    /// </summary>
    public void RemoveGameDungeonRunStatsListener(IGameDungeonRunStatsListener value, bool forceRemoval = true) { var listeners = gameDungeonRunStatsListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameDungeonRunStatsListener(); else ReplaceGameDungeonRunStatsListener(listeners); }
    public GameEnemiesDefeatedListenerComponent gameEnemiesDefeatedListener => (GameEnemiesDefeatedListenerComponent)GetComponent(L.GameEnemiesDefeatedListener);
    public bool hasGameEnemiesDefeatedListener => HasComponent(L.GameEnemiesDefeatedListener);
    /// <summary>
    /// Attaching a list throws if one is already attached, so use
    /// ReplaceGameEnemiesDefeatedListener to swap in a whole new list.
    /// </summary>
    public void AddGameEnemiesDefeatedListener(List<IGameEnemiesDefeatedListener> newValue) { var c = New<GameEnemiesDefeatedListenerComponent>(L.GameEnemiesDefeatedListener); c.value = newValue; AddComponent(L.GameEnemiesDefeatedListener, c); }
    public void ReplaceGameEnemiesDefeatedListener(List<IGameEnemiesDefeatedListener> newValue) { var c = New<GameEnemiesDefeatedListenerComponent>(L.GameEnemiesDefeatedListener); c.value = newValue; ReplaceComponent(L.GameEnemiesDefeatedListener, c); }
    public void RemoveGameEnemiesDefeatedListener() => RemoveComponent(L.GameEnemiesDefeatedListener);
    /// <summary>
    /// Duplicates are not filtered, so registering the same listener twice keeps both entries.
    /// </summary>
    public void AddGameEnemiesDefeatedListener(IGameEnemiesDefeatedListener value) { var listeners = hasGameEnemiesDefeatedListener ? gameEnemiesDefeatedListener.value : new List<IGameEnemiesDefeatedListener>(); listeners.Add(value); ReplaceGameEnemiesDefeatedListener(listeners); }
    /// <summary>
    /// Only the first occurrence of the listener is removed; forceRemoval decides whether an
    /// emptied slot stays.
    /// </summary>
    public void RemoveGameEnemiesDefeatedListener(IGameEnemiesDefeatedListener value, bool forceRemoval = true) { var listeners = gameEnemiesDefeatedListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameEnemiesDefeatedListener(); else ReplaceGameEnemiesDefeatedListener(listeners); }
    public GameFinalAttackValueListenerComponent gameFinalAttackValueListener => (GameFinalAttackValueListenerComponent)GetComponent(L.GameFinalAttackValueListener);
    public bool hasGameFinalAttackValueListener => HasComponent(L.GameFinalAttackValueListener);
    /// <summary>
    /// Final-attack listeners are separate from plain attack-value listeners, matching the two
    /// separate value slots.
    /// </summary>
    public void AddGameFinalAttackValueListener(List<IGameFinalAttackValueListener> newValue) { var c = New<GameFinalAttackValueListenerComponent>(L.GameFinalAttackValueListener); c.value = newValue; AddComponent(L.GameFinalAttackValueListener, c); }
    public void ReplaceGameFinalAttackValueListener(List<IGameFinalAttackValueListener> newValue) { var c = New<GameFinalAttackValueListenerComponent>(L.GameFinalAttackValueListener); c.value = newValue; ReplaceComponent(L.GameFinalAttackValueListener, c); }
    public void RemoveGameFinalAttackValueListener() => RemoveComponent(L.GameFinalAttackValueListener);
    /// <summary>
    /// Appends to the existing list or starts a new one of one listener, then replaces the
    /// component in either case.
    /// </summary>
    public void AddGameFinalAttackValueListener(IGameFinalAttackValueListener value) { var listeners = hasGameFinalAttackValueListener ? gameFinalAttackValueListener.value : new List<IGameFinalAttackValueListener>(); listeners.Add(value); ReplaceGameFinalAttackValueListener(listeners); }
    /// <summary>
    /// Throws from the getter if the slot is missing; otherwise detaches the slot only when
    /// forceRemoval is true and the list is empty.
    /// </summary>
    public void RemoveGameFinalAttackValueListener(IGameFinalAttackValueListener value, bool forceRemoval = true) { var listeners = gameFinalAttackValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameFinalAttackValueListener(); else ReplaceGameFinalAttackValueListener(listeners); }
    public GameFinalDefenseValueListenerComponent gameFinalDefenseValueListener => (GameFinalDefenseValueListenerComponent)GetComponent(L.GameFinalDefenseValueListener);
    public bool hasGameFinalDefenseValueListener => HasComponent(L.GameFinalDefenseValueListener);
    /// <summary>
    /// The list is stored as given; changing it later outside these methods raises no Entitas
    /// event.
    /// </summary>
    public void AddGameFinalDefenseValueListener(List<IGameFinalDefenseValueListener> newValue) { var c = New<GameFinalDefenseValueListenerComponent>(L.GameFinalDefenseValueListener); c.value = newValue; AddComponent(L.GameFinalDefenseValueListener, c); }
    public void ReplaceGameFinalDefenseValueListener(List<IGameFinalDefenseValueListener> newValue) { var c = New<GameFinalDefenseValueListenerComponent>(L.GameFinalDefenseValueListener); c.value = newValue; ReplaceComponent(L.GameFinalDefenseValueListener, c); }
    public void RemoveGameFinalDefenseValueListener() => RemoveComponent(L.GameFinalDefenseValueListener);
    /// <summary>
    /// Example: with no slot, adding A gives [A] and one added event; adding B gives [A, B] and a
    /// replaced event.
    /// </summary>
    public void AddGameFinalDefenseValueListener(IGameFinalDefenseValueListener value) { var listeners = hasGameFinalDefenseValueListener ? gameFinalDefenseValueListener.value : new List<IGameFinalDefenseValueListener>(); listeners.Add(value); ReplaceGameFinalDefenseValueListener(listeners); }
    /// <summary>
    /// An emptied list with forceRemoval false stays attached, so later single adds keep reusing
    /// that same List.
    /// </summary>
    public void RemoveGameFinalDefenseValueListener(IGameFinalDefenseValueListener value, bool forceRemoval = true) { var listeners = gameFinalDefenseValueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameFinalDefenseValueListener(); else ReplaceGameFinalDefenseValueListener(listeners); }
    public GameFinalSpellTargetListenerComponent gameFinalSpellTargetListener => (GameFinalSpellTargetListenerComponent)GetComponent(L.GameFinalSpellTargetListener);
    public bool hasGameFinalSpellTargetListener => HasComponent(L.GameFinalSpellTargetListener);
    /// <summary>
    /// Spell-target listeners use their own slot and are not tied to the FinalSpellTarget
    /// component's presence.
    /// </summary>
    public void AddGameFinalSpellTargetListener(List<IGameFinalSpellTargetListener> newValue) { var c = New<GameFinalSpellTargetListenerComponent>(L.GameFinalSpellTargetListener); c.value = newValue; AddComponent(L.GameFinalSpellTargetListener, c); }
    public void ReplaceGameFinalSpellTargetListener(List<IGameFinalSpellTargetListener> newValue) { var c = New<GameFinalSpellTargetListenerComponent>(L.GameFinalSpellTargetListener); c.value = newValue; ReplaceComponent(L.GameFinalSpellTargetListener, c); }
    public void RemoveGameFinalSpellTargetListener() => RemoveComponent(L.GameFinalSpellTargetListener);
    /// <summary>
    /// Registration order is preserved because List.Add appends.
    /// </summary>
    public void AddGameFinalSpellTargetListener(IGameFinalSpellTargetListener value) { var listeners = hasGameFinalSpellTargetListener ? gameFinalSpellTargetListener.value : new List<IGameFinalSpellTargetListener>(); listeners.Add(value); ReplaceGameFinalSpellTargetListener(listeners); }
    /// <summary>
    /// The return value of List.Remove is ignored, so callers cannot tell from this call whether
    /// the listener was registered.
    /// </summary>
    public void RemoveGameFinalSpellTargetListener(IGameFinalSpellTargetListener value, bool forceRemoval = true) { var listeners = gameFinalSpellTargetListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameFinalSpellTargetListener(); else ReplaceGameFinalSpellTargetListener(listeners); }
    public GameHealthListenerComponent gameHealthListener => (GameHealthListenerComponent)GetComponent(L.GameHealthListener);
    public bool hasGameHealthListener => HasComponent(L.GameHealthListener);
    /// <summary>
    /// Health listeners are attached as a whole list here; AddComponent throws if a list is already
    /// present.
    /// </summary>
    public void AddGameHealthListener(List<IGameHealthListener> newValue) { var c = New<GameHealthListenerComponent>(L.GameHealthListener); c.value = newValue; AddComponent(L.GameHealthListener, c); }
    public void ReplaceGameHealthListener(List<IGameHealthListener> newValue) { var c = New<GameHealthListenerComponent>(L.GameHealthListener); c.value = newValue; ReplaceComponent(L.GameHealthListener, c); }
    public void RemoveGameHealthListener() => RemoveComponent(L.GameHealthListener);
    /// <summary>
    /// Adding a listener never touches the Health component; only the listener slot is created or
    /// replaced.
    /// </summary>
    public void AddGameHealthListener(IGameHealthListener value) { var listeners = hasGameHealthListener ? gameHealthListener.value : new List<IGameHealthListener>(); listeners.Add(value); ReplaceGameHealthListener(listeners); }
    /// <summary>
    /// Example: [A] minus A with forceRemoval true leaves hasGameHealthListener false; a second
    /// identical call then throws.
    /// </summary>
    public void RemoveGameHealthListener(IGameHealthListener value, bool forceRemoval = true) { var listeners = gameHealthListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameHealthListener(); else ReplaceGameHealthListener(listeners); }
    public GameQuestStateListenerComponent gameQuestStateListener => (GameQuestStateListenerComponent)GetComponent(L.GameQuestStateListener);
    public bool hasGameQuestStateListener => HasComponent(L.GameQuestStateListener);
    /// <summary>
    /// Quest-state listeners live in one List per entity, shared with the caller of this method.
    /// </summary>
    public void AddGameQuestStateListener(List<IGameQuestStateListener> newValue) { var c = New<GameQuestStateListenerComponent>(L.GameQuestStateListener); c.value = newValue; AddComponent(L.GameQuestStateListener, c); }
    public void ReplaceGameQuestStateListener(List<IGameQuestStateListener> newValue) { var c = New<GameQuestStateListenerComponent>(L.GameQuestStateListener); c.value = newValue; ReplaceComponent(L.GameQuestStateListener, c); }
    public void RemoveGameQuestStateListener() => RemoveComponent(L.GameQuestStateListener);
    /// <summary>
    /// The listener goes at the end of the existing list, or starts a new list when the slot is
    /// empty.
    /// </summary>
    public void AddGameQuestStateListener(IGameQuestStateListener value) { var listeners = hasGameQuestStateListener ? gameQuestStateListener.value : new List<IGameQuestStateListener>(); listeners.Add(value); ReplaceGameQuestStateListener(listeners); }
    /// <summary>
    /// Removes the first match and then either drops the slot or re-attaches the list.
    /// </summary>
    public void RemoveGameQuestStateListener(IGameQuestStateListener value, bool forceRemoval = true) { var listeners = gameQuestStateListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameQuestStateListener(); else ReplaceGameQuestStateListener(listeners); }
    public GameRoomStatsListenerComponent gameRoomStatsListener => (GameRoomStatsListenerComponent)GetComponent(L.GameRoomStatsListener);
    public bool hasGameRoomStatsListener => HasComponent(L.GameRoomStatsListener);
    /// <summary>
    /// Room-stats listeners are separate from the room-cleared listeners, so each kind needs its
    /// own registration.
    /// </summary>
    public void AddGameRoomStatsListener(List<IGameRoomStatsListener> newValue) { var c = New<GameRoomStatsListenerComponent>(L.GameRoomStatsListener); c.value = newValue; AddComponent(L.GameRoomStatsListener, c); }
    public void ReplaceGameRoomStatsListener(List<IGameRoomStatsListener> newValue) { var c = New<GameRoomStatsListenerComponent>(L.GameRoomStatsListener); c.value = newValue; ReplaceComponent(L.GameRoomStatsListener, c); }
    public void RemoveGameRoomStatsListener() => RemoveComponent(L.GameRoomStatsListener);
    /// <summary>
    /// Example: adding the same listener twice yields [A, A], and one removal call then leaves [A].
    /// </summary>
    public void AddGameRoomStatsListener(IGameRoomStatsListener value) { var listeners = hasGameRoomStatsListener ? gameRoomStatsListener.value : new List<IGameRoomStatsListener>(); listeners.Add(value); ReplaceGameRoomStatsListener(listeners); }
    /// <summary>
    /// With forceRemoval false the slot is kept even at zero entries.
    /// </summary>
    public void RemoveGameRoomStatsListener(IGameRoomStatsListener value, bool forceRemoval = true) { var listeners = gameRoomStatsListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameRoomStatsListener(); else ReplaceGameRoomStatsListener(listeners); }
    public GameTeleportCounterListenerComponent gameTeleportCounterListener => (GameTeleportCounterListenerComponent)GetComponent(L.GameTeleportCounterListener);
    public bool hasGameTeleportCounterListener => HasComponent(L.GameTeleportCounterListener);
    /// <summary>
    /// Teleport-counter listeners are stored as a list held by reference.
    /// </summary>
    public void AddGameTeleportCounterListener(List<IGameTeleportCounterListener> newValue) { var c = New<GameTeleportCounterListenerComponent>(L.GameTeleportCounterListener); c.value = newValue; AddComponent(L.GameTeleportCounterListener, c); }
    public void ReplaceGameTeleportCounterListener(List<IGameTeleportCounterListener> newValue) { var c = New<GameTeleportCounterListenerComponent>(L.GameTeleportCounterListener); c.value = newValue; ReplaceComponent(L.GameTeleportCounterListener, c); }
    public void RemoveGameTeleportCounterListener() => RemoveComponent(L.GameTeleportCounterListener);
    /// <summary>
    /// Creates the slot through Replace when missing, so the first registration raises an added
    /// event.
    /// </summary>
    public void AddGameTeleportCounterListener(IGameTeleportCounterListener value) { var listeners = hasGameTeleportCounterListener ? gameTeleportCounterListener.value : new List<IGameTeleportCounterListener>(); listeners.Add(value); ReplaceGameTeleportCounterListener(listeners); }
    /// <summary>
    /// Throws if the slot was never attached, because the list is read through the getter.
    /// </summary>
    public void RemoveGameTeleportCounterListener(IGameTeleportCounterListener value, bool forceRemoval = true) { var listeners = gameTeleportCounterListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameTeleportCounterListener(); else ReplaceGameTeleportCounterListener(listeners); }
    public GameTurnListenerComponent gameTurnListener => (GameTurnListenerComponent)GetComponent(L.GameTurnListener);
    public bool hasGameTurnListener => HasComponent(L.GameTurnListener);
    /// <summary>
    /// Turn listeners are attached as a whole list; use ReplaceGameTurnListener to swap an existing
    /// one.
    /// </summary>
    public void AddGameTurnListener(List<IGameTurnListener> newValue) { var c = New<GameTurnListenerComponent>(L.GameTurnListener); c.value = newValue; AddComponent(L.GameTurnListener, c); }
    public void ReplaceGameTurnListener(List<IGameTurnListener> newValue) { var c = New<GameTurnListenerComponent>(L.GameTurnListener); c.value = newValue; ReplaceComponent(L.GameTurnListener, c); }
    public void RemoveGameTurnListener() => RemoveComponent(L.GameTurnListener);
    /// <summary>
    /// Appends to the live turn listener list before replacing the component wrapper.
    /// </summary>
    public void AddGameTurnListener(IGameTurnListener value) { var listeners = hasGameTurnListener ? gameTurnListener.value : new List<IGameTurnListener>(); listeners.Add(value); ReplaceGameTurnListener(listeners); }
    /// <summary>
    /// Example: [A, B] minus A gives [B]; [B] minus B with the default forceRemoval removes the
    /// slot.
    /// </summary>
    public void RemoveGameTurnListener(IGameTurnListener value, bool forceRemoval = true) { var listeners = gameTurnListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveGameTurnListener(); else ReplaceGameTurnListener(listeners); }
    public GlobalBuffsComponent globalBuffs => (GlobalBuffsComponent)GetComponent(L.GlobalBuffs);
    public bool hasGlobalBuffs => HasComponent(L.GlobalBuffs);
    /// <summary>
    /// Keeps the caller's IBuff array by reference; changing a buff means passing a new array to
    /// ReplaceGlobalBuffs so an event is raised.
    /// </summary>
    public void AddGlobalBuffs(IBuff[] newBuffs) { var c = New<GlobalBuffsComponent>(L.GlobalBuffs); c.Buffs = newBuffs; AddComponent(L.GlobalBuffs, c); }
    public void ReplaceGlobalBuffs(IBuff[] newBuffs) { var c = New<GlobalBuffsComponent>(L.GlobalBuffs); c.Buffs = newBuffs; ReplaceComponent(L.GlobalBuffs, c); }
    public void RemoveGlobalBuffs() => RemoveComponent(L.GlobalBuffs);
    public HealthComponent health => (HealthComponent)GetComponent(L.Health);
    public bool hasHealth => HasComponent(L.Health);
    /// <summary>
    /// Stores current and maximum health as two ints; nothing here checks that value stays between
    /// zero and max.
    /// </summary>
    public void AddHealth(int newValue, int newMax) { var c = New<HealthComponent>(L.Health); c.value = newValue; c.max = newMax; AddComponent(L.Health, c); }
    /// <summary>
    /// Example: taking 3 damage at value 10, max 12 means ReplaceHealth(7, 12); max must be passed
    /// again or it is overwritten.
    /// </summary>
    public void ReplaceHealth(int newValue, int newMax) { var c = New<HealthComponent>(L.Health); c.value = newValue; c.max = newMax; ReplaceComponent(L.Health, c); }
    public void RemoveHealth() => RemoveComponent(L.Health);
    static readonly HeroComponent heroComponent = new HeroComponent();
    /// <summary>
    /// Hero is a marker toggled through SetFlag with its own shared instance.
    /// </summary>
    public bool isHero { get => HasComponent(L.Hero); set => SetFlag(L.Hero, heroComponent, value); }
    static readonly HeroDiedComponent heroDiedComponent = new HeroDiedComponent();
    /// <summary>
    /// HeroDied is a separate marker from Hero, so setting it does not clear isHero.
    /// </summary>
    public bool isHeroDied { get => HasComponent(L.HeroDied); set => SetFlag(L.HeroDied, heroDiedComponent, value); }
    public HeroRoomStateComponent heroRoomState => (HeroRoomStateComponent)GetComponent(L.HeroRoomState);
    public bool hasHeroRoomState => HasComponent(L.HeroRoomState);
    /// <summary>
    /// Stores a HeroRoomState as given; changing it requires ReplaceHeroRoomState because Add
    /// throws once present.
    /// </summary>
    public void AddHeroRoomState(HeroRoomState newState) { var c = New<HeroRoomStateComponent>(L.HeroRoomState); c.state = newState; AddComponent(L.HeroRoomState, c); }
    public void ReplaceHeroRoomState(HeroRoomState newState) { var c = New<HeroRoomStateComponent>(L.HeroRoomState); c.state = newState; ReplaceComponent(L.HeroRoomState, c); }
    public void RemoveHeroRoomState() => RemoveComponent(L.HeroRoomState);
    /// <summary>
    /// The getter for the ID slot casts the component and throws when no id is attached.
    /// </summary>
    public IDComponent iD => (IDComponent)GetComponent(L.ID);
    public bool hasID => HasComponent(L.ID);
    /// <summary>
    /// Copies an EntityID struct into the component; nothing here checks that the id is unique
    /// among entities.
    /// </summary>
    public void AddID(EntityID newValue) { var c = New<IDComponent>(L.ID); c.value = newValue; AddComponent(L.ID, c); }
    public void ReplaceID(EntityID newValue) { var c = New<IDComponent>(L.ID); c.value = newValue; ReplaceComponent(L.ID, c); }
    public void RemoveID() => RemoveComponent(L.ID);
    static readonly ImmunityToAurasComponent immunityToAurasComponent = new ImmunityToAurasComponent();
    /// <summary>
    /// Each immunity is a separate marker with its own slot and shared instance; toggling one does
    /// not affect the others.
    /// </summary>
    public bool hasImmunityToAuras { get => HasComponent(L.ImmunityToAuras); set => SetFlag(L.ImmunityToAuras, immunityToAurasComponent, value); }
    static readonly ImmunityToFallingComponent immunityToFallingComponent = new ImmunityToFallingComponent();
    public bool hasImmunityToFalling { get => HasComponent(L.ImmunityToFalling); set => SetFlag(L.ImmunityToFalling, immunityToFallingComponent, value); }
    static readonly ImmunityToFireComponent immunityToFireComponent = new ImmunityToFireComponent();
    /// <summary>
    /// Fire immunity toggles independently of the other immunities and reads as a presence test.
    /// </summary>
    public bool hasImmunityToFire { get => HasComponent(L.ImmunityToFire); set => SetFlag(L.ImmunityToFire, immunityToFireComponent, value); }
    static readonly ImmunityToHolyComponent immunityToHolyComponent = new ImmunityToHolyComponent();
    public bool hasImmunityToHoly { get => HasComponent(L.ImmunityToHoly); set => SetFlag(L.ImmunityToHoly, immunityToHolyComponent, value); }
    static readonly ImmunityToLightningComponent immunityToLightningComponent = new ImmunityToLightningComponent();
    /// <summary>
    /// Lightning immunity follows the same SetFlag pattern; assigning the current state again is a
    /// no-op.
    /// </summary>
    public bool hasImmunityToLightning { get => HasComponent(L.ImmunityToLightning); set => SetFlag(L.ImmunityToLightning, immunityToLightningComponent, value); }
    static readonly ImmunityToPoisonComponent immunityToPoisonComponent = new ImmunityToPoisonComponent();
    public bool hasImmunityToPoison { get => HasComponent(L.ImmunityToPoison); set => SetFlag(L.ImmunityToPoison, immunityToPoisonComponent, value); }
    static readonly ImmunityToPushComponent immunityToPushComponent = new ImmunityToPushComponent();
    /// <summary>
    /// Push immunity is a plain marker; its presence alone is what hasImmunityToPush reports.
    /// </summary>
    public bool hasImmunityToPush { get => HasComponent(L.ImmunityToPush); set => SetFlag(L.ImmunityToPush, immunityToPushComponent, value); }
    static readonly ImmunityToScrollsComponent immunityToScrollsComponent = new ImmunityToScrollsComponent();
    public bool hasImmunityToScrolls { get => HasComponent(L.ImmunityToScrolls); set => SetFlag(L.ImmunityToScrolls, immunityToScrollsComponent, value); }
    static readonly ImmunityToSleepComponent immunityToSleepComponent = new ImmunityToSleepComponent();
    /// <summary>
    /// Sleep immunity is independent of the Sleeping component; setting it does not remove a
    /// Sleeping value already attached.
    /// </summary>
    public bool hasImmunityToSleep { get => HasComponent(L.ImmunityToSleep); set => SetFlag(L.ImmunityToSleep, immunityToSleepComponent, value); }
    static readonly ImmunityToSpellsComponent immunityToSpellsComponent = new ImmunityToSpellsComponent();
    public bool hasImmunityToSpells { get => HasComponent(L.ImmunityToSpells); set => SetFlag(L.ImmunityToSpells, immunityToSpellsComponent, value); }
    static readonly ImmunityToTrinketsComponent immunityToTrinketsComponent = new ImmunityToTrinketsComponent();
    /// <summary>
    /// Trinket immunity is a marker whose shared instance may sit on many entities at once.
    /// </summary>
    public bool hasImmunityToTrinkets { get => HasComponent(L.ImmunityToTrinkets); set => SetFlag(L.ImmunityToTrinkets, immunityToTrinketsComponent, value); }
    static readonly ImmunityToWeaponAttacksComponent immunityToWeaponAttacksComponent = new ImmunityToWeaponAttacksComponent();
    /// <summary>
    /// Weapon-attack immunity is another marker; these accessors do not link it to AttackValue or
    /// AttackingWithWeapon.
    /// </summary>
    public bool hasImmunityToWeaponAttacks { get => HasComponent(L.ImmunityToWeaponAttacks); set => SetFlag(L.ImmunityToWeaponAttacks, immunityToWeaponAttacksComponent, value); }
    public IngameTickComponent ingameTick => (IngameTickComponent)GetComponent(L.IngameTick);
    public bool hasIngameTick => HasComponent(L.IngameTick);
    /// <summary>
    /// Stores the tick as a long; replacing it every tick builds a new pooled component each time.
    /// </summary>
    public void AddIngameTick(long newTick) { var c = New<IngameTickComponent>(L.IngameTick); c.tick = newTick; AddComponent(L.IngameTick, c); }
    public void ReplaceIngameTick(long newTick) { var c = New<IngameTickComponent>(L.IngameTick); c.tick = newTick; ReplaceComponent(L.IngameTick, c); }
    public void RemoveIngameTick() => RemoveComponent(L.IngameTick);
    public InscriptionComponent inscription => (InscriptionComponent)GetComponent(L.Inscription);
    public bool hasInscription => HasComponent(L.Inscription);
    /// <summary>
    /// Stores the inscription as an immutable string; an empty string still makes hasInscription
    /// true.
    /// </summary>
    public void AddInscription(string newText) { var c = New<InscriptionComponent>(L.Inscription); c.text = newText; AddComponent(L.Inscription, c); }
    public void ReplaceInscription(string newText) { var c = New<InscriptionComponent>(L.Inscription); c.text = newText; ReplaceComponent(L.Inscription, c); }
    public void RemoveInscription() => RemoveComponent(L.Inscription);
    public LineOfSight8DirectionViaComponent lineOfSight8DirectionVia => (LineOfSight8DirectionViaComponent)GetComponent(L.LineOfSight8DirectionVia);
    public bool hasLineOfSight8DirectionVia => HasComponent(L.LineOfSight8DirectionVia);
    /// <summary>
    /// Holds two BoardLocation arrays for the 8-direction variant; it lives apart from
    /// LineOfSightVia, so updating one leaves the other stale.
    /// </summary>
    public void AddLineOfSight8DirectionVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSight8DirectionViaComponent>(L.LineOfSight8DirectionVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.LineOfSight8DirectionVia, c); }
    public void ReplaceLineOfSight8DirectionVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSight8DirectionViaComponent>(L.LineOfSight8DirectionVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.LineOfSight8DirectionVia, c); }
    public void RemoveLineOfSight8DirectionVia() => RemoveComponent(L.LineOfSight8DirectionVia);
    public LineOfSightViaComponent lineOfSightVia => (LineOfSightViaComponent)GetComponent(L.LineOfSightVia);
    public bool hasLineOfSightVia => HasComponent(L.LineOfSightVia);
    /// <summary>
    /// Stores an unsmoothed and a smoothed path by reference; nothing here derives one from the
    /// other.
    /// </summary>
    public void AddLineOfSightVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSightViaComponent>(L.LineOfSightVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; AddComponent(L.LineOfSightVia, c); }
    public void ReplaceLineOfSightVia(Base.Board.BoardLocation[] newUnsmoothedPath, Base.Board.BoardLocation[] newSmoothedPath) { var c = New<LineOfSightViaComponent>(L.LineOfSightVia); c.unsmoothedPath = newUnsmoothedPath; c.smoothedPath = newSmoothedPath; ReplaceComponent(L.LineOfSightVia, c); }
    public void RemoveLineOfSightVia() => RemoveComponent(L.LineOfSightVia);
    public LootDropComponent lootDrop => (LootDropComponent)GetComponent(L.LootDrop);
    public bool hasLootDrop => HasComponent(L.LootDrop);
    /// <summary>
    /// Stores the isTrinket flag, an int seedOffset and the canContainSealOfFate flag together; all
    /// three must be passed again to change any.
    /// </summary>
    public void AddLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate) { var c = New<LootDropComponent>(L.LootDrop); c.isTrinket = newIsTrinket; c.seedOffset = newSeedOffset; c.canContainSealOfFate = newCanContainSealOfFate; AddComponent(L.LootDrop, c); }
    public void ReplaceLootDrop(bool newIsTrinket, int newSeedOffset, bool newCanContainSealOfFate) { var c = New<LootDropComponent>(L.LootDrop); c.isTrinket = newIsTrinket; c.seedOffset = newSeedOffset; c.canContainSealOfFate = newCanContainSealOfFate; ReplaceComponent(L.LootDrop, c); }
    public void RemoveLootDrop() => RemoveComponent(L.LootDrop);
    public MapLocationComponent mapLocation => (MapLocationComponent)GetComponent(L.MapLocation);
    public bool hasMapLocation => HasComponent(L.MapLocation);
    /// <summary>
    /// Stores x and y as two ints with no bounds check.
    /// </summary>
    public void AddMapLocation(int newX, int newY) { var c = New<MapLocationComponent>(L.MapLocation); c.x = newX; c.y = newY; AddComponent(L.MapLocation, c); }
    public void ReplaceMapLocation(int newX, int newY) { var c = New<MapLocationComponent>(L.MapLocation); c.x = newX; c.y = newY; ReplaceComponent(L.MapLocation, c); }
    public void RemoveMapLocation() => RemoveComponent(L.MapLocation);
    static readonly MovedThisTurnComponent movedThisTurnComponent = new MovedThisTurnComponent();
    /// <summary>
    /// MovedThisTurn is a marker; clearing it is done by assigning false, which does nothing when
    /// it is already absent.
    /// </summary>
    public bool isMovedThisTurn { get => HasComponent(L.MovedThisTurn); set => SetFlag(L.MovedThisTurn, movedThisTurnComponent, value); }
    static readonly MoveToNextFloorComponent moveToNextFloorComponent = new MoveToNextFloorComponent();
    /// <summary>
    /// MoveToNextFloor is a marker with no data, so it cannot name which floor comes next.
    /// </summary>
    public bool isMoveToNextFloor { get => HasComponent(L.MoveToNextFloor); set => SetFlag(L.MoveToNextFloor, moveToNextFloorComponent, value); }
    public NumBacktracksComponent numBacktracks => (NumBacktracksComponent)GetComponent(L.NumBacktracks);
    public bool hasNumBacktracks => HasComponent(L.NumBacktracks);
    /// <summary>
    /// Stores the backtrack count as a plain int; these accessors do not increment it.
    /// </summary>
    public void AddNumBacktracks(int newNum) { var c = New<NumBacktracksComponent>(L.NumBacktracks); c.num = newNum; AddComponent(L.NumBacktracks, c); }
    public void ReplaceNumBacktracks(int newNum) { var c = New<NumBacktracksComponent>(L.NumBacktracks); c.num = newNum; ReplaceComponent(L.NumBacktracks, c); }
    public void RemoveNumBacktracks() => RemoveComponent(L.NumBacktracks);
    static readonly OnMezzanineComponent onMezzanineComponent = new OnMezzanineComponent();
    /// <summary>
    /// OnMezzanine is toggled through SetFlag and is independent of ForcedNextMezzanineNumber.
    /// </summary>
    public bool isOnMezzanine { get => HasComponent(L.OnMezzanine); set => SetFlag(L.OnMezzanine, onMezzanineComponent, value); }
    static readonly OnSaleComponent onSaleComponent = new OnSaleComponent();
    /// <summary>
    /// OnSale is a marker whose presence alone matters; it holds no price.
    /// </summary>
    public bool isOnSale { get => HasComponent(L.OnSale); set => SetFlag(L.OnSale, onSaleComponent, value); }
    static readonly OriginRelevantComponent originRelevantComponent = new OriginRelevantComponent();
    /// <summary>
    /// OriginRelevant is a marker toggled like the others; reading it never throws.
    /// </summary>
    public bool isOriginRelevant { get => HasComponent(L.OriginRelevant); set => SetFlag(L.OriginRelevant, originRelevantComponent, value); }
    public PoisonComponent poison => (PoisonComponent)GetComponent(L.Poison);
    public bool hasPoison => HasComponent(L.Poison);
    /// <summary>
    /// Stores a poison amount as an int; zero still counts as present for hasPoison.
    /// </summary>
    public void AddPoison(int newValue) { var c = New<PoisonComponent>(L.Poison); c.value = newValue; AddComponent(L.Poison, c); }
    public void ReplacePoison(int newValue) { var c = New<PoisonComponent>(L.Poison); c.value = newValue; ReplaceComponent(L.Poison, c); }
    public void RemovePoison() => RemoveComponent(L.Poison);
    public PositionComponent position => (PositionComponent)GetComponent(L.Position);
    public bool hasPosition => HasComponent(L.Position);
    /// <summary>
    /// Godot Vector2 is a struct, so the position is copied into the component and later changes to
    /// the caller's variable have no effect here.
    /// </summary>
    public void AddPosition(Vector2 newValue) { var c = New<PositionComponent>(L.Position); c.value = newValue; AddComponent(L.Position, c); }
    public void ReplacePosition(Vector2 newValue) { var c = New<PositionComponent>(L.Position); c.value = newValue; ReplaceComponent(L.Position, c); }
    public void RemovePosition() => RemoveComponent(L.Position);
    public PositionListenerComponent positionListener => (PositionListenerComponent)GetComponent(L.PositionListener);
    public bool hasPositionListener => HasComponent(L.PositionListener);
    /// <summary>
    /// Position listeners are attached as a whole list, shared by reference with the caller.
    /// </summary>
    public void AddPositionListener(List<IPositionListener> newValue) { var c = New<PositionListenerComponent>(L.PositionListener); c.value = newValue; AddComponent(L.PositionListener, c); }
    public void ReplacePositionListener(List<IPositionListener> newValue) { var c = New<PositionListenerComponent>(L.PositionListener); c.value = newValue; ReplaceComponent(L.PositionListener, c); }
    public void RemovePositionListener() => RemoveComponent(L.PositionListener);
    /// <summary>
    /// Appends to the live position listener list or starts one, then replaces the component.
    /// </summary>
    public void AddPositionListener(IPositionListener value) { var listeners = hasPositionListener ? positionListener.value : new List<IPositionListener>(); listeners.Add(value); ReplacePositionListener(listeners); }
    /// <summary>
    /// Example: [A, B] minus A gives [B] and a Replace; removing from an entity with no slot
    /// throws.
    /// </summary>
    public void RemovePositionListener(IPositionListener value, bool forceRemoval = true) { var listeners = positionListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemovePositionListener(); else ReplacePositionListener(listeners); }
    public PreviousBoardLocationComponent previousBoardLocation => (PreviousBoardLocationComponent)GetComponent(L.PreviousBoardLocation);
    public bool hasPreviousBoardLocation => HasComponent(L.PreviousBoardLocation);
    /// <summary>
    /// Stores a single BoardLocation; it is written only when a caller calls it, not by
    /// ReplaceBoardLocation.
    /// </summary>
    public void AddPreviousBoardLocation(BoardLocation newLocation) { var c = New<PreviousBoardLocationComponent>(L.PreviousBoardLocation); c.location = newLocation; AddComponent(L.PreviousBoardLocation, c); }
    public void ReplacePreviousBoardLocation(BoardLocation newLocation) { var c = New<PreviousBoardLocationComponent>(L.PreviousBoardLocation); c.location = newLocation; ReplaceComponent(L.PreviousBoardLocation, c); }
    public void RemovePreviousBoardLocation() => RemoveComponent(L.PreviousBoardLocation);
    public ProjectileComponent projectile => (ProjectileComponent)GetComponent(L.Projectile);
    public bool hasProjectile => HasComponent(L.Projectile);
    /// <summary>
    /// Stores the projectile type, start, target, deltaUnit and dist exactly as passed; nothing
    /// here derives deltaUnit or dist from start and target.
    /// </summary>
    public void AddProjectile(ProjectileType newType, Vector2 newStart, Vector2 newTarget, Vector2 newDeltaUnit, float newDist) { var c = New<ProjectileComponent>(L.Projectile); c.type = newType; c.start = newStart; c.target = newTarget; c.deltaUnit = newDeltaUnit; c.dist = newDist; AddComponent(L.Projectile, c); }
    public void ReplaceProjectile(ProjectileType newType, Vector2 newStart, Vector2 newTarget, Vector2 newDeltaUnit, float newDist) { var c = New<ProjectileComponent>(L.Projectile); c.type = newType; c.start = newStart; c.target = newTarget; c.deltaUnit = newDeltaUnit; c.dist = newDist; ReplaceComponent(L.Projectile, c); }
    public void RemoveProjectile() => RemoveComponent(L.Projectile);
    public ProjectileMovementComponent projectileMovement => (ProjectileMovementComponent)GetComponent(L.ProjectileMovement);
    public bool hasProjectileMovement => HasComponent(L.ProjectileMovement);
    /// <summary>
    /// Stores a single float targetApproach with no clamping.
    /// </summary>
    public void AddProjectileMovement(float newTargetApproach) { var c = New<ProjectileMovementComponent>(L.ProjectileMovement); c.targetApproach = newTargetApproach; AddComponent(L.ProjectileMovement, c); }
    public void ReplaceProjectileMovement(float newTargetApproach) { var c = New<ProjectileMovementComponent>(L.ProjectileMovement); c.targetApproach = newTargetApproach; ReplaceComponent(L.ProjectileMovement, c); }
    public void RemoveProjectileMovement() => RemoveComponent(L.ProjectileMovement);
    public QuestDetailsComponent questDetails => (QuestDetailsComponent)GetComponent(L.QuestDetails);
    public bool hasQuestDetails => HasComponent(L.QuestDetails);
    /// <summary>
    /// Keeps the IQuestDetails reference as given, not a copy.
    /// </summary>
    public void AddQuestDetails(IQuestDetails newDetails) { var c = New<QuestDetailsComponent>(L.QuestDetails); c.details = newDetails; AddComponent(L.QuestDetails, c); }
    public void ReplaceQuestDetails(IQuestDetails newDetails) { var c = New<QuestDetailsComponent>(L.QuestDetails); c.details = newDetails; ReplaceComponent(L.QuestDetails, c); }
    public void RemoveQuestDetails() => RemoveComponent(L.QuestDetails);
    public QuestIDComponent questID => (QuestIDComponent)GetComponent(L.QuestID);
    public bool hasQuestID => HasComponent(L.QuestID);
    /// <summary>
    /// Stores the quest id as an immutable string.
    /// </summary>
    public void AddQuestID(string newQuestID) { var c = New<QuestIDComponent>(L.QuestID); c.questID = newQuestID; AddComponent(L.QuestID, c); }
    public void ReplaceQuestID(string newQuestID) { var c = New<QuestIDComponent>(L.QuestID); c.questID = newQuestID; ReplaceComponent(L.QuestID, c); }
    public void RemoveQuestID() => RemoveComponent(L.QuestID);
    public QuestStateComponent questState => (QuestStateComponent)GetComponent(L.QuestState);
    public bool hasQuestState => HasComponent(L.QuestState);
    /// <summary>
    /// Stores completed and failed quest ids as two string arrays by reference; updating either
    /// means passing both again to ReplaceQuestState.
    /// </summary>
    public void AddQuestState(string[] newCompletedQuests, string[] newFailedQuests) { var c = New<QuestStateComponent>(L.QuestState); c.completedQuests = newCompletedQuests; c.failedQuests = newFailedQuests; AddComponent(L.QuestState, c); }
    public void ReplaceQuestState(string[] newCompletedQuests, string[] newFailedQuests) { var c = New<QuestStateComponent>(L.QuestState); c.completedQuests = newCompletedQuests; c.failedQuests = newFailedQuests; ReplaceComponent(L.QuestState, c); }
    public void RemoveQuestState() => RemoveComponent(L.QuestState);
    public QueuedUIActionComponent queuedUIAction => (QueuedUIActionComponent)GetComponent(L.QueuedUIAction);
    public bool hasQueuedUIAction => HasComponent(L.QueuedUIAction);
    /// <summary>
    /// Stores the tick as an int and the target as an EntityID struct copy; both must be passed
    /// again to change either.
    /// </summary>
    public void AddQueuedUIAction(int newAtTick, EntityID newTarget) { var c = New<QueuedUIActionComponent>(L.QueuedUIAction); c.atTick = newAtTick; c.target = newTarget; AddComponent(L.QueuedUIAction, c); }
    public void ReplaceQueuedUIAction(int newAtTick, EntityID newTarget) { var c = New<QueuedUIActionComponent>(L.QueuedUIAction); c.atTick = newAtTick; c.target = newTarget; ReplaceComponent(L.QueuedUIAction, c); }
    public void RemoveQueuedUIAction() => RemoveComponent(L.QueuedUIAction);
    static readonly QuickTurnComponent quickTurnComponent = new QuickTurnComponent();
    /// <summary>
    /// QuickTurn is a marker; assigning it the state it already has does nothing.
    /// </summary>
    public bool isQuickTurn { get => HasComponent(L.QuickTurn); set => SetFlag(L.QuickTurn, quickTurnComponent, value); }
    public ReachableViaComponent reachableVia => (ReachableViaComponent)GetComponent(L.ReachableVia);
    public bool hasReachableVia => HasComponent(L.ReachableVia);
    /// <summary>
    /// Holds four BoardLocation arrays, an unsmoothed and a smoothed path for on-target and for
    /// 4-neighbor movement; all four are stored by reference and must be passed together on
    /// replace.
    /// </summary>
    public void AddReachableVia(Base.Board.BoardLocation[] newUnsmoothedOnTargetPath, Base.Board.BoardLocation[] newSmoothedOnTargetPath, Base.Board.BoardLocation[] newUnsmoothed4NeighborPath, Base.Board.BoardLocation[] newSmoothed4NeighborPath) { var c = New<ReachableViaComponent>(L.ReachableVia); c.unsmoothedOnTargetPath = newUnsmoothedOnTargetPath; c.smoothedOnTargetPath = newSmoothedOnTargetPath; c.unsmoothed4NeighborPath = newUnsmoothed4NeighborPath; c.smoothed4NeighborPath = newSmoothed4NeighborPath; AddComponent(L.ReachableVia, c); }
    public void ReplaceReachableVia(Base.Board.BoardLocation[] newUnsmoothedOnTargetPath, Base.Board.BoardLocation[] newSmoothedOnTargetPath, Base.Board.BoardLocation[] newUnsmoothed4NeighborPath, Base.Board.BoardLocation[] newSmoothed4NeighborPath) { var c = New<ReachableViaComponent>(L.ReachableVia); c.unsmoothedOnTargetPath = newUnsmoothedOnTargetPath; c.smoothedOnTargetPath = newSmoothedOnTargetPath; c.unsmoothed4NeighborPath = newUnsmoothed4NeighborPath; c.smoothed4NeighborPath = newSmoothed4NeighborPath; ReplaceComponent(L.ReachableVia, c); }
    public void RemoveReachableVia() => RemoveComponent(L.ReachableVia);
    public RoomClearedComponent roomCleared => (RoomClearedComponent)GetComponent(L.RoomCleared);
    public bool hasRoomCleared => HasComponent(L.RoomCleared);
    /// <summary>
    /// Stores one int room number; presence is what hasRoomCleared reports.
    /// </summary>
    public void AddRoomCleared(int newRoom) { var c = New<RoomClearedComponent>(L.RoomCleared); c.room = newRoom; AddComponent(L.RoomCleared, c); }
    public void ReplaceRoomCleared(int newRoom) { var c = New<RoomClearedComponent>(L.RoomCleared); c.room = newRoom; ReplaceComponent(L.RoomCleared, c); }
    public void RemoveRoomCleared() => RemoveComponent(L.RoomCleared);
    public RoomComponent room => (RoomComponent)GetComponent(L.Room);
    public bool hasRoom => HasComponent(L.Room);
    /// <summary>
    /// Stores room, numRooms and isBossRoom together; nothing checks that room is below numRooms.
    /// </summary>
    public void AddRoom(int newRoom, int newNumRooms, bool newIsBossRoom) { var c = New<RoomComponent>(L.Room); c.room = newRoom; c.numRooms = newNumRooms; c.isBossRoom = newIsBossRoom; AddComponent(L.Room, c); }
    public void ReplaceRoom(int newRoom, int newNumRooms, bool newIsBossRoom) { var c = New<RoomComponent>(L.Room); c.room = newRoom; c.numRooms = newNumRooms; c.isBossRoom = newIsBossRoom; ReplaceComponent(L.Room, c); }
    public void RemoveRoom() => RemoveComponent(L.Room);
    public RoomPhaseComponent roomPhase => (RoomPhaseComponent)GetComponent(L.RoomPhase);
    public bool hasRoomPhase => HasComponent(L.RoomPhase);
    /// <summary>
    /// Stores a RoomPhase value; changing it requires ReplaceRoomPhase because Add throws once
    /// present.
    /// </summary>
    public void AddRoomPhase(RoomPhase newPhase) { var c = New<RoomPhaseComponent>(L.RoomPhase); c.phase = newPhase; AddComponent(L.RoomPhase, c); }
    public void ReplaceRoomPhase(RoomPhase newPhase) { var c = New<RoomPhaseComponent>(L.RoomPhase); c.phase = newPhase; ReplaceComponent(L.RoomPhase, c); }
    public void RemoveRoomPhase() => RemoveComponent(L.RoomPhase);
    public RoomStatsComponent roomStats => (RoomStatsComponent)GetComponent(L.RoomStats);
    public bool hasRoomStats => HasComponent(L.RoomStats);
    /// <summary>
    /// Stores three int counts; each replacement must pass all three again.
    /// </summary>
    public void AddRoomStats(int newNumProps, int newNumDungeon, int newNumHero) { var c = New<RoomStatsComponent>(L.RoomStats); c.numProps = newNumProps; c.numDungeon = newNumDungeon; c.numHero = newNumHero; AddComponent(L.RoomStats, c); }
    public void ReplaceRoomStats(int newNumProps, int newNumDungeon, int newNumHero) { var c = New<RoomStatsComponent>(L.RoomStats); c.numProps = newNumProps; c.numDungeon = newNumDungeon; c.numHero = newNumHero; ReplaceComponent(L.RoomStats, c); }
    public void RemoveRoomStats() => RemoveComponent(L.RoomStats);
    public RotationComponent rotation => (RotationComponent)GetComponent(L.Rotation);
    public bool hasRotation => HasComponent(L.Rotation);
    /// <summary>
    /// Godot Quat is a struct, so the rotation is copied into the component.
    /// </summary>
    public void AddRotation(Quat newValue) { var c = New<RotationComponent>(L.Rotation); c.value = newValue; AddComponent(L.Rotation, c); }
    public void ReplaceRotation(Quat newValue) { var c = New<RotationComponent>(L.Rotation); c.value = newValue; ReplaceComponent(L.Rotation, c); }
    public void RemoveRotation() => RemoveComponent(L.Rotation);
    public RotationListenerComponent rotationListener => (RotationListenerComponent)GetComponent(L.RotationListener);
    public bool hasRotationListener => HasComponent(L.RotationListener);
    /// <summary>
    /// Rotation listeners are attached as a list held by reference.
    /// </summary>
    public void AddRotationListener(List<IRotationListener> newValue) { var c = New<RotationListenerComponent>(L.RotationListener); c.value = newValue; AddComponent(L.RotationListener, c); }
    public void ReplaceRotationListener(List<IRotationListener> newValue) { var c = New<RotationListenerComponent>(L.RotationListener); c.value = newValue; ReplaceComponent(L.RotationListener, c); }
    public void RemoveRotationListener() => RemoveComponent(L.RotationListener);
    /// <summary>
    /// Appends to the rotation listener list and re-attaches it; duplicates are kept.
    /// </summary>
    public void AddRotationListener(IRotationListener value) { var listeners = hasRotationListener ? rotationListener.value : new List<IRotationListener>(); listeners.Add(value); ReplaceRotationListener(listeners); }
    /// <summary>
    /// Removes the first match; with forceRemoval false an empty list stays attached.
    /// </summary>
    public void RemoveRotationListener(IRotationListener value, bool forceRemoval = true) { var listeners = rotationListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveRotationListener(); else ReplaceRotationListener(listeners); }
    public RunAccessibilityOptionsComponent runAccessibilityOptions => (RunAccessibilityOptionsComponent)GetComponent(L.RunAccessibilityOptions);
    public bool hasRunAccessibilityOptions => HasComponent(L.RunAccessibilityOptions);
    /// <summary>
    /// Keeps the RunAccessibilityOptions object by reference; it is a record with settable
    /// properties, so setting one on the passed object later changes the stored options without any
    /// event. Its value equality does not stop Replace from raising an event.
    /// </summary>
    public void AddRunAccessibilityOptions(RunAccessibilityOptions newAo) { var c = New<RunAccessibilityOptionsComponent>(L.RunAccessibilityOptions); c.ao = newAo; AddComponent(L.RunAccessibilityOptions, c); }
    public void ReplaceRunAccessibilityOptions(RunAccessibilityOptions newAo) { var c = New<RunAccessibilityOptionsComponent>(L.RunAccessibilityOptions); c.ao = newAo; ReplaceComponent(L.RunAccessibilityOptions, c); }
    public void RemoveRunAccessibilityOptions() => RemoveComponent(L.RunAccessibilityOptions);
    public RunDifficultyComponent runDifficulty => (RunDifficultyComponent)GetComponent(L.RunDifficulty);
    public bool hasRunDifficulty => HasComponent(L.RunDifficulty);
    /// <summary>
    /// Stores the difficulty as a plain int with no range check.
    /// </summary>
    public void AddRunDifficulty(int newDifficulty) { var c = New<RunDifficultyComponent>(L.RunDifficulty); c.difficulty = newDifficulty; AddComponent(L.RunDifficulty, c); }
    public void ReplaceRunDifficulty(int newDifficulty) { var c = New<RunDifficultyComponent>(L.RunDifficulty); c.difficulty = newDifficulty; ReplaceComponent(L.RunDifficulty, c); }
    public void RemoveRunDifficulty() => RemoveComponent(L.RunDifficulty);
    static readonly RunLostComponent runLostComponent = new RunLostComponent();
    /// <summary>
    /// RunLost is a marker; it is independent of HeroDied and isFloorWon.
    /// </summary>
    public bool isRunLost { get => HasComponent(L.RunLost); set => SetFlag(L.RunLost, runLostComponent, value); }
    public ScaleComponent scale => (ScaleComponent)GetComponent(L.Scale);
    public bool hasScale => HasComponent(L.Scale);
    /// <summary>
    /// Stores the scale as a float; nothing here clamps it.
    /// </summary>
    public void AddScale(float newValue) { var c = New<ScaleComponent>(L.Scale); c.value = newValue; AddComponent(L.Scale, c); }
    public void ReplaceScale(float newValue) { var c = New<ScaleComponent>(L.Scale); c.value = newValue; ReplaceComponent(L.Scale, c); }
    public void RemoveScale() => RemoveComponent(L.Scale);
    public ScaleListenerComponent scaleListener => (ScaleListenerComponent)GetComponent(L.ScaleListener);
    public bool hasScaleListener => HasComponent(L.ScaleListener);
    /// <summary>
    /// Scale listeners are attached as a whole list; AddComponent throws if one exists.
    /// </summary>
    public void AddScaleListener(List<IScaleListener> newValue) { var c = New<ScaleListenerComponent>(L.ScaleListener); c.value = newValue; AddComponent(L.ScaleListener, c); }
    public void ReplaceScaleListener(List<IScaleListener> newValue) { var c = New<ScaleListenerComponent>(L.ScaleListener); c.value = newValue; ReplaceComponent(L.ScaleListener, c); }
    public void RemoveScaleListener() => RemoveComponent(L.ScaleListener);
    /// <summary>
    /// Appends to the scale listener list, creating it through Replace when absent.
    /// </summary>
    public void AddScaleListener(IScaleListener value) { var listeners = hasScaleListener ? scaleListener.value : new List<IScaleListener>(); listeners.Add(value); ReplaceScaleListener(listeners); }
    /// <summary>
    /// Example: [A] minus A with the default forceRemoval removes the slot; with false it keeps an
    /// empty list.
    /// </summary>
    public void RemoveScaleListener(IScaleListener value, bool forceRemoval = true) { var listeners = scaleListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveScaleListener(); else ReplaceScaleListener(listeners); }
    public SleepingComponent sleeping => (SleepingComponent)GetComponent(L.Sleeping);
    public bool hasSleeping => HasComponent(L.Sleeping);
    /// <summary>
    /// Stores a sleeping count as an int; a stored zero still counts as present.
    /// </summary>
    public void AddSleeping(int newValue) { var c = New<SleepingComponent>(L.Sleeping); c.value = newValue; AddComponent(L.Sleeping, c); }
    public void ReplaceSleeping(int newValue) { var c = New<SleepingComponent>(L.Sleeping); c.value = newValue; ReplaceComponent(L.Sleeping, c); }
    public void RemoveSleeping() => RemoveComponent(L.Sleeping);
    public SoaringShieldReferenceComponent soaringShieldReference => (SoaringShieldReferenceComponent)GetComponent(L.SoaringShieldReference);
    public bool hasSoaringShieldReference => HasComponent(L.SoaringShieldReference);
    /// <summary>
    /// Stores the shield's EntityID as a struct copy; the id is not checked against existing
    /// entities.
    /// </summary>
    public void AddSoaringShieldReference(EntityID newShield) { var c = New<SoaringShieldReferenceComponent>(L.SoaringShieldReference); c.shield = newShield; AddComponent(L.SoaringShieldReference, c); }
    public void ReplaceSoaringShieldReference(EntityID newShield) { var c = New<SoaringShieldReferenceComponent>(L.SoaringShieldReference); c.shield = newShield; ReplaceComponent(L.SoaringShieldReference, c); }
    public void RemoveSoaringShieldReference() => RemoveComponent(L.SoaringShieldReference);
    public SoundTriggerComponent soundTrigger => (SoundTriggerComponent)GetComponent(L.SoundTrigger);
    public bool hasSoundTrigger => HasComponent(L.SoundTrigger);
    /// <summary>
    /// Keeps the ISet of SoundTrigger by reference. SoundTriggerSystem plays every trigger in the
    /// game context's soundTrigger set and then removes that component, so triggers gathered there
    /// are played once per Execute that finds them.
    /// </summary>
    public void AddSoundTrigger(ISet<SoundTrigger> newTriggers) { var c = New<SoundTriggerComponent>(L.SoundTrigger); c.triggers = newTriggers; AddComponent(L.SoundTrigger, c); }
    public void ReplaceSoundTrigger(ISet<SoundTrigger> newTriggers) { var c = New<SoundTriggerComponent>(L.SoundTrigger); c.triggers = newTriggers; ReplaceComponent(L.SoundTrigger, c); }
    public void RemoveSoundTrigger() => RemoveComponent(L.SoundTrigger);
    public SoundTriggerListenerComponent soundTriggerListener => (SoundTriggerListenerComponent)GetComponent(L.SoundTriggerListener);
    public bool hasSoundTriggerListener => HasComponent(L.SoundTriggerListener);
    /// <summary>
    /// Sound-trigger listeners are attached as one list shared with the caller.
    /// </summary>
    public void AddSoundTriggerListener(List<ISoundTriggerListener> newValue) { var c = New<SoundTriggerListenerComponent>(L.SoundTriggerListener); c.value = newValue; AddComponent(L.SoundTriggerListener, c); }
    public void ReplaceSoundTriggerListener(List<ISoundTriggerListener> newValue) { var c = New<SoundTriggerListenerComponent>(L.SoundTriggerListener); c.value = newValue; ReplaceComponent(L.SoundTriggerListener, c); }
    public void RemoveSoundTriggerListener() => RemoveComponent(L.SoundTriggerListener);
    /// <summary>
    /// Appends the listener to the sound-trigger listener list and replaces the component.
    /// </summary>
    public void AddSoundTriggerListener(ISoundTriggerListener value) { var listeners = hasSoundTriggerListener ? soundTriggerListener.value : new List<ISoundTriggerListener>(); listeners.Add(value); ReplaceSoundTriggerListener(listeners); }
    /// <summary>
    /// Throws if no sound-trigger listener slot exists; otherwise removes the first match.
    /// </summary>
    public void RemoveSoundTriggerListener(ISoundTriggerListener value, bool forceRemoval = true) { var listeners = soundTriggerListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveSoundTriggerListener(); else ReplaceSoundTriggerListener(listeners); }
    static readonly SpellInteractableComponent spellInteractableComponent = new SpellInteractableComponent();
    /// <summary>
    /// SpellInteractable is a marker toggled through SetFlag.
    /// </summary>
    public bool isSpellInteractable { get => HasComponent(L.SpellInteractable); set => SetFlag(L.SpellInteractable, spellInteractableComponent, value); }
    public SpentMoneyComponent spentMoney => (SpentMoneyComponent)GetComponent(L.SpentMoney);
    public bool hasSpentMoney => HasComponent(L.SpentMoney);
    /// <summary>
    /// Stores money spent as an int; replace with the new total to change it.
    /// </summary>
    public void AddSpentMoney(int newValue) { var c = New<SpentMoneyComponent>(L.SpentMoney); c.value = newValue; AddComponent(L.SpentMoney, c); }
    public void ReplaceSpentMoney(int newValue) { var c = New<SpentMoneyComponent>(L.SpentMoney); c.value = newValue; ReplaceComponent(L.SpentMoney, c); }
    public void RemoveSpentMoney() => RemoveComponent(L.SpentMoney);
    static readonly SpentWingedKeyComponent spentWingedKeyComponent = new SpentWingedKeyComponent();
    /// <summary>
    /// SpentWingedKey is a marker with no count, so it records only whether, not how many.
    /// </summary>
    public bool isSpentWingedKey { get => HasComponent(L.SpentWingedKey); set => SetFlag(L.SpentWingedKey, spentWingedKeyComponent, value); }
    public StealthComponent stealth => (StealthComponent)GetComponent(L.Stealth);
    public bool hasStealth => HasComponent(L.Stealth);
    /// <summary>
    /// Stores a stealth amount as an int; zero still counts as present.
    /// </summary>
    public void AddStealth(int newValue) { var c = New<StealthComponent>(L.Stealth); c.value = newValue; AddComponent(L.Stealth, c); }
    public void ReplaceStealth(int newValue) { var c = New<StealthComponent>(L.Stealth); c.value = newValue; ReplaceComponent(L.Stealth, c); }
    public void RemoveStealth() => RemoveComponent(L.Stealth);
    public StickyOffsetComponent stickyOffset => (StickyOffsetComponent)GetComponent(L.StickyOffset);
    public bool hasStickyOffset => HasComponent(L.StickyOffset);
    /// <summary>
    /// Stores a single int offset with no range check.
    /// </summary>
    public void AddStickyOffset(int newOffset) { var c = New<StickyOffsetComponent>(L.StickyOffset); c.offset = newOffset; AddComponent(L.StickyOffset, c); }
    public void ReplaceStickyOffset(int newOffset) { var c = New<StickyOffsetComponent>(L.StickyOffset); c.offset = newOffset; ReplaceComponent(L.StickyOffset, c); }
    public void RemoveStickyOffset() => RemoveComponent(L.StickyOffset);
    public TalkToNPCComponent talkToNPC => (TalkToNPCComponent)GetComponent(L.TalkToNPC);
    public bool hasTalkToNPC => HasComponent(L.TalkToNPC);
    /// <summary>
    /// Stores the CardDataID of the NPC card as given.
    /// </summary>
    public void AddTalkToNPC(CardDataID newNpcCardID) { var c = New<TalkToNPCComponent>(L.TalkToNPC); c.npcCardID = newNpcCardID; AddComponent(L.TalkToNPC, c); }
    public void ReplaceTalkToNPC(CardDataID newNpcCardID) { var c = New<TalkToNPCComponent>(L.TalkToNPC); c.npcCardID = newNpcCardID; ReplaceComponent(L.TalkToNPC, c); }
    public void RemoveTalkToNPC() => RemoveComponent(L.TalkToNPC);
    public TalkToQuestGiverComponent talkToQuestGiver => (TalkToQuestGiverComponent)GetComponent(L.TalkToQuestGiver);
    public bool hasTalkToQuestGiver => HasComponent(L.TalkToQuestGiver);
    /// <summary>
    /// Keeps the IQuestDetails reference, separate from the QuestDetails slot; setting one does not
    /// set the other.
    /// </summary>
    public void AddTalkToQuestGiver(IQuestDetails newQuestDetails) { var c = New<TalkToQuestGiverComponent>(L.TalkToQuestGiver); c.questDetails = newQuestDetails; AddComponent(L.TalkToQuestGiver, c); }
    public void ReplaceTalkToQuestGiver(IQuestDetails newQuestDetails) { var c = New<TalkToQuestGiverComponent>(L.TalkToQuestGiver); c.questDetails = newQuestDetails; ReplaceComponent(L.TalkToQuestGiver, c); }
    public void RemoveTalkToQuestGiver() => RemoveComponent(L.TalkToQuestGiver);
    public TelegraphedMoveComponent telegraphedMove => (TelegraphedMoveComponent)GetComponent(L.TelegraphedMove);
    public bool hasTelegraphedMove => HasComponent(L.TelegraphedMove);
    /// <summary>
    /// Stores a BoardDirection; replacing it is needed to change direction once attached.
    /// </summary>
    public void AddTelegraphedMove(BoardDirection newDirection) { var c = New<TelegraphedMoveComponent>(L.TelegraphedMove); c.direction = newDirection; AddComponent(L.TelegraphedMove, c); }
    public void ReplaceTelegraphedMove(BoardDirection newDirection) { var c = New<TelegraphedMoveComponent>(L.TelegraphedMove); c.direction = newDirection; ReplaceComponent(L.TelegraphedMove, c); }
    public void RemoveTelegraphedMove() => RemoveComponent(L.TelegraphedMove);
    static readonly TeleportableLocationComponent teleportableLocationComponent = new TeleportableLocationComponent();
    /// <summary>
    /// TeleportableLocation is a marker toggled through SetFlag.
    /// </summary>
    public bool isTeleportableLocation { get => HasComponent(L.TeleportableLocation); set => SetFlag(L.TeleportableLocation, teleportableLocationComponent, value); }
    public TeleportCounterComponent teleportCounter => (TeleportCounterComponent)GetComponent(L.TeleportCounter);
    public bool hasTeleportCounter => HasComponent(L.TeleportCounter);
    /// <summary>
    /// Stores the teleport counter as an int; these accessors do not change it on their own.
    /// </summary>
    public void AddTeleportCounter(int newValue) { var c = New<TeleportCounterComponent>(L.TeleportCounter); c.value = newValue; AddComponent(L.TeleportCounter, c); }
    public void ReplaceTeleportCounter(int newValue) { var c = New<TeleportCounterComponent>(L.TeleportCounter); c.value = newValue; ReplaceComponent(L.TeleportCounter, c); }
    public void RemoveTeleportCounter() => RemoveComponent(L.TeleportCounter);
    static readonly TemporaryComponent temporaryComponent = new TemporaryComponent();
    /// <summary>
    /// Temporary is a marker; assigning false removes it only when present.
    /// </summary>
    public bool isTemporary { get => HasComponent(L.Temporary); set => SetFlag(L.Temporary, temporaryComponent, value); }
    public TrinketCounterComponent trinketCounter => (TrinketCounterComponent)GetComponent(L.TrinketCounter);
    public bool hasTrinketCounter => HasComponent(L.TrinketCounter);
    /// <summary>
    /// Stores the trinket counter as an int with no range check.
    /// </summary>
    public void AddTrinketCounter(int newCounter) { var c = New<TrinketCounterComponent>(L.TrinketCounter); c.counter = newCounter; AddComponent(L.TrinketCounter, c); }
    public void ReplaceTrinketCounter(int newCounter) { var c = New<TrinketCounterComponent>(L.TrinketCounter); c.counter = newCounter; ReplaceComponent(L.TrinketCounter, c); }
    public void RemoveTrinketCounter() => RemoveComponent(L.TrinketCounter);
    public TurnComponent turn => (TurnComponent)GetComponent(L.Turn);
    public bool hasTurn => HasComponent(L.Turn);
    /// <summary>
    /// Stores the turn number as an int; advancing it means ReplaceTurn with the new number.
    /// </summary>
    public void AddTurn(int newTurn) { var c = New<TurnComponent>(L.Turn); c.turn = newTurn; AddComponent(L.Turn, c); }
    public void ReplaceTurn(int newTurn) { var c = New<TurnComponent>(L.Turn); c.turn = newTurn; ReplaceComponent(L.Turn, c); }
    public void RemoveTurn() => RemoveComponent(L.Turn);
    public UIActionQueueComponent uIActionQueue => (UIActionQueueComponent)GetComponent(L.UIActionQueue);
    public bool hasUIActionQueue => HasComponent(L.UIActionQueue);
    /// <summary>
    /// Keeps the BoardLocation array of queued UI actions by reference; changing the queue means
    /// passing a new array to ReplaceUIActionQueue.
    /// </summary>
    public void AddUIActionQueue(BoardLocation[] newQueue) { var c = New<UIActionQueueComponent>(L.UIActionQueue); c.queue = newQueue; AddComponent(L.UIActionQueue, c); }
    public void ReplaceUIActionQueue(BoardLocation[] newQueue) { var c = New<UIActionQueueComponent>(L.UIActionQueue); c.queue = newQueue; ReplaceComponent(L.UIActionQueue, c); }
    public void RemoveUIActionQueue() => RemoveComponent(L.UIActionQueue);
    public UIActionQueueListenerComponent uIActionQueueListener => (UIActionQueueListenerComponent)GetComponent(L.UIActionQueueListener);
    public bool hasUIActionQueueListener => HasComponent(L.UIActionQueueListener);
    /// <summary>
    /// UI action queue listeners are attached as a whole list; AddComponent throws if a list
    /// exists.
    /// </summary>
    public void AddUIActionQueueListener(List<IUIActionQueueListener> newValue) { var c = New<UIActionQueueListenerComponent>(L.UIActionQueueListener); c.value = newValue; AddComponent(L.UIActionQueueListener, c); }
    public void ReplaceUIActionQueueListener(List<IUIActionQueueListener> newValue) { var c = New<UIActionQueueListenerComponent>(L.UIActionQueueListener); c.value = newValue; ReplaceComponent(L.UIActionQueueListener, c); }
    public void RemoveUIActionQueueListener() => RemoveComponent(L.UIActionQueueListener);
    /// <summary>
    /// Appends to the UI action queue listener list and re-attaches it.
    /// </summary>
    public void AddUIActionQueueListener(IUIActionQueueListener value) { var listeners = hasUIActionQueueListener ? uIActionQueueListener.value : new List<IUIActionQueueListener>(); listeners.Add(value); ReplaceUIActionQueueListener(listeners); }
    /// <summary>
    /// Removes the first match; with the default forceRemoval the slot goes when the list empties.
    /// </summary>
    public void RemoveUIActionQueueListener(IUIActionQueueListener value, bool forceRemoval = true) { var listeners = uIActionQueueListener.value; listeners.Remove(value); if (forceRemoval && listeners.Count == 0) RemoveUIActionQueueListener(); else ReplaceUIActionQueueListener(listeners); }
    static readonly UIMouseHoveredComponent uIMouseHoveredComponent = new UIMouseHoveredComponent();
    /// <summary>
    /// UIMouseHovered is a marker toggled through SetFlag.
    /// </summary>
    public bool isUIMouseHovered { get => HasComponent(L.UIMouseHovered); set => SetFlag(L.UIMouseHovered, uIMouseHoveredComponent, value); }
    static readonly UITouchPressedComponent uITouchPressedComponent = new UITouchPressedComponent();
    /// <summary>
    /// UITouchPressed is a separate marker from UIMouseHovered; setting one does not affect the
    /// other.
    /// </summary>
    public bool isUITouchPressed { get => HasComponent(L.UITouchPressed); set => SetFlag(L.UITouchPressed, uITouchPressedComponent, value); }
    public UndosLeftComponent undosLeft => (UndosLeftComponent)GetComponent(L.UndosLeft);
    public bool hasUndosLeft => HasComponent(L.UndosLeft);
    /// <summary>
    /// Stores the number of undos left as an int; nothing here stops it going negative.
    /// </summary>
    public void AddUndosLeft(int newNum) { var c = New<UndosLeftComponent>(L.UndosLeft); c.num = newNum; AddComponent(L.UndosLeft, c); }
    public void ReplaceUndosLeft(int newNum) { var c = New<UndosLeftComponent>(L.UndosLeft); c.num = newNum; ReplaceComponent(L.UndosLeft, c); }
    /// <summary>
    /// Throws in Entitas when no UndosLeft component is attached.
    /// </summary>
    public void RemoveUndosLeft() => RemoveComponent(L.UndosLeft);
}
