/// <summary>
/// Defines the Game context's marker attribute and the fixed index table for its 153 components.
/// GameComponentsLookup gives each component an int constant from 0 to 152, then lists the
/// component names and the component classes in two arrays in exactly that order, so a constant, a
/// name and a type line up by position. Code that reads components by number uses the constant as
/// the slot index, and TotalComponents gives the number of slots. Adding, removing or reordering a
/// component means changing the constants, both arrays and the total together, or names and types
/// drift away from their numbers.
/// </summary>
public sealed class GameAttribute : Entitas.CodeGeneration.Attributes.ContextAttribute {
    /// <summary>
    /// Passes the fixed context name Game to the Entitas ContextAttribute base. The attribute takes
    /// no arguments of its own, so every place that uses it names the same context.
    /// </summary>
    public GameAttribute() : base("Game") {
    }
}

/// <summary>
/// A static holder of compile-time constants and two readonly arrays, so it needs no instance. Both
/// arrays are built once, when the class is first used. Because the numbers are const, callers
/// compiled against them embed the values, and a renumbering only reaches those callers once they
/// are recompiled as well.
/// </summary>
public static class GameComponentsLookup {

    /// <summary>
    /// Numbering starts at 0 and each following constant adds exactly 1, with no gaps or repeats.
    /// That is what lets each constant act directly as an index into componentNames and
    /// componentTypes. Inserting a component after AcceptQuest would push ActionData to 2 and every
    /// later constant up by one, UndosLeft to 153 and TotalComponents to 154.
    /// </summary>
    public const int AcceptQuest = 0;
    public const int ActionData = 1;
    public const int ActionDataListener = 2;
    public const int ActionExecutor = 3;
    public const int ActionInterceptorSource = 4;
    public const int AffectedCards = 5;
    public const int AnimationTrigger = 6;
    public const int AnimationTriggerListener = 7;
    public const int AnyAnimationTriggerListener = 8;
    /// <summary>
    /// BoardLocation at 17 and BoardLocationEntity at 18 are separate slots with separate classes.
    /// Slots are independent of each other, so an entity can hold either one, both or neither.
    /// </summary>
    public const int Approachable8Neighbor = 9;
    public const int AttackedThisTurn = 10;
    public const int AttackingWithWeapon = 11;
    public const int AttackValue = 12;
    public const int AttackValueModifier = 13;
    public const int BacktrackPunishment = 14;
    /// <summary>
    /// Card sits at 24, after CardActive and CardArea, so the list is not in strict character
    /// order; the position, not the name, decides the slot. Traced with AcceptQuest counted as
    /// entry 0: Card is 24, componentNames[24] is "Card" and componentTypes[24] is
    /// typeof(CardComponent).
    /// </summary>
    public const int BanishedCards = 15;
    public const int BeenAttackedThisTurn = 16;
    public const int BoardLocation = 17;
    public const int BoardLocationEntity = 18;
    public const int Boss = 19;
    public const int BossImmunity = 20;
    public const int BossPhase = 21;
    public const int CardActive = 22;
    public const int CardArea = 23;
    public const int Card = 24;
    public const int CardFlipped = 25;
    public const int CardInPileIndex = 26;
    public const int CardInteractable = 27;
    public const int CardMove = 28;
    public const int CardMoveFraction = 29;
    public const int CardMoveListener = 30;
    public const int CardMoveRemovedListener = 31;
    public const int CardPile = 32;
    public const int CardsInPile = 33;
    public const int Channelling = 34;
    public const int ChooseRoom = 35;
    public const int ChosenRoom = 36;
    public const int CollectedGold = 37;
    public const int CollectedKeys = 38;
    public const int CurrentUIAction = 39;
    public const int DeckInventory = 40;
    public const int DefenseValue = 41;
    public const int DefenseValueModifier = 42;
    /// <summary>
    /// Destroyed is 43 here but 0 in InputComponentsLookup, although both tables list
    /// DestroyedComponent. A number from this table is therefore only valid on Game entities: 43
    /// used on an Input entity falls outside its 3 slots.
    /// </summary>
    public const int Destroyed = 43;
    public const int DungeonRunDeck = 44;
    public const int DungeonRunStats = 45;
    public const int EnemiesDefeated = 46;
    public const int Enemy = 47;
    public const int Ethereal = 48;
    public const int FinalAttackValue = 49;
    public const int FinalDefenseValue = 50;
    public const int FinalSpellTarget = 51;
    public const int Floor = 52;
    public const int FloorSeed = 53;
    public const int FloorWon = 54;
    public const int ForcedNextMezzanineNumber = 55;
    /// <summary>
    /// The Game-prefixed listener entries from here through 79 are ordinary slots in this table.
    /// Each one has its own index and its own class in componentTypes.
    /// </summary>
    public const int GameAnyRoomClearedListener = 56;
    public const int GameAttackValueListener = 57;
    public const int GameAttackValueModifierListener = 58;
    public const int GameBoardLocationListener = 59;
    public const int GameCardActiveListener = 60;
    public const int GameCardActiveRemovedListener = 61;
    public const int GameCardAreaListener = 62;
    public const int GameCardsInPileListener = 63;
    public const int GameChannellingListener = 64;
    public const int GameCollectedGoldListener = 65;
    public const int GameCollectedKeysListener = 66;
    public const int GameDefenseValueListener = 67;
    public const int GameDefenseValueModifierListener = 68;
    public const int GameDestroyedListener = 69;
    public const int GameDungeonRunStatsListener = 70;
    public const int GameEnemiesDefeatedListener = 71;
    public const int GameFinalAttackValueListener = 72;
    public const int GameFinalDefenseValueListener = 73;
    public const int GameFinalSpellTargetListener = 74;
    public const int GameHealthListener = 75;
    public const int GameQuestStateListener = 76;
    public const int GameRoomStatsListener = 77;
    public const int GameTeleportCounterListener = 78;
    public const int GameTurnListener = 79;
    public const int GlobalBuffs = 80;
    public const int Health = 81;
    public const int Hero = 82;
    public const int HeroDied = 83;
    public const int HeroRoomState = 84;
    /// <summary>
    /// ID is 85 here and 1 in the Input table, and both point at IDComponent. The same class can
    /// sit in a different slot in each context.
    /// </summary>
    public const int ID = 85;
    /// <summary>
    /// The eleven ImmunityTo entries run from 86 to 96 as separate slots with one class each, so
    /// each immunity is added or removed on its own.
    /// </summary>
    public const int ImmunityToAuras = 86;
    public const int ImmunityToFire = 87;
    public const int ImmunityToHoly = 88;
    public const int ImmunityToLightning = 89;
    public const int ImmunityToPoison = 90;
    public const int ImmunityToPush = 91;
    public const int ImmunityToScrolls = 92;
    public const int ImmunityToSleep = 93;
    public const int ImmunityToSpells = 94;
    public const int ImmunityToTrinkets = 95;
    public const int ImmunityToWeaponAttacks = 96;
    public const int IngameTick = 97;
    public const int Inscription = 98;
    public const int LineOfSightVia = 99;
    public const int LootDrop = 100;
    public const int MapLocation = 101;
    public const int MovedThisTurn = 102;
    public const int MoveToNextFloor = 103;
    public const int NumBacktracks = 104;
    public const int OnMezzanine = 105;
    public const int OnSale = 106;
    public const int OriginRelevant = 107;
    public const int Poison = 108;
    /// <summary>
    /// Position at 109 is directly followed by PositionListener at 110. Rotation and
    /// RotationListener (124, 125) and Scale and ScaleListener (129, 130) are adjacent in the same
    /// way, but each is still its own slot.
    /// </summary>
    public const int Position = 109;
    public const int PositionListener = 110;
    public const int PreviousBoardLocation = 111;
    public const int Projectile = 112;
    public const int ProjectileMovement = 113;
    public const int QuestDetails = 114;
    public const int QuestID = 115;
    public const int QuestState = 116;
    /// <summary>
    /// QueuedUIAction at 117 and UIActionQueue at 148 lie far apart. Placement follows the list
    /// order, not any grouping by meaning.
    /// </summary>
    public const int QueuedUIAction = 117;
    public const int QuickTurn = 118;
    public const int ReachableVia = 119;
    public const int RoomCleared = 120;
    public const int Room = 121;
    public const int RoomPhase = 122;
    public const int RoomStats = 123;
    public const int Rotation = 124;
    public const int RotationListener = 125;
    public const int RunAccessibilityOptions = 126;
    public const int RunDifficulty = 127;
    public const int RunLost = 128;
    public const int Scale = 129;
    public const int ScaleListener = 130;
    public const int Sleeping = 131;
    public const int SoaringShieldReference = 132;
    public const int SoundTrigger = 133;
    public const int SoundTriggerListener = 134;
    public const int SpellInteractable = 135;
    public const int SpentMoney = 136;
    public const int SpentWingedKey = 137;
    public const int Stealth = 138;
    public const int StickyOffset = 139;
    public const int TalkToNPC = 140;
    public const int TalkToQuestGiver = 141;
    public const int TelegraphedMove = 142;
    public const int TeleportableLocation = 143;
    public const int TeleportCounter = 144;
    public const int Temporary = 145;
    public const int TrinketCounter = 146;
    public const int Turn = 147;
    public const int UIActionQueue = 148;
    public const int UIActionQueueListener = 149;
    public const int UIMouseHovered = 150;
    public const int UITouchPressed = 151;
    /// <summary>
    /// UndosLeft is the last entry, at 152, one below TotalComponents. It is also the last element
    /// of both arrays.
    /// </summary>
    public const int UndosLeft = 152;

    /// <summary>
    /// Equals the number of constants above: the highest index 152 plus 1 gives 153. The Input
    /// table's equivalent total is handed to the Entitas Context base as the per-entity slot count,
    /// so an index equal to or above this value has no slot. Each new constant needs this raised by
    /// one.
    /// </summary>
    public const int TotalComponents = 153;

    /// <summary>
    /// Names in index order: componentNames[i] is the text of the constant whose value is i. For
    /// example, componentNames[0] is "AcceptQuest" and componentNames[152] is "UndosLeft". The
    /// strings match the constant names letter for letter, so searching the array for a name gives
    /// the same index as the constant. The length must equal TotalComponents. readonly fixes only
    /// the array reference; an element write would change the name every reader sees.
    /// </summary>
    public static readonly string[] componentNames = {
        "AcceptQuest",
        "ActionData",
        "ActionDataListener",
        "ActionExecutor",
        "ActionInterceptorSource",
        "AffectedCards",
        "AnimationTrigger",
        "AnimationTriggerListener",
        "AnyAnimationTriggerListener",
        "Approachable8Neighbor",
        "AttackedThisTurn",
        "AttackingWithWeapon",
        "AttackValue",
        "AttackValueModifier",
        "BacktrackPunishment",
        "BanishedCards",
        "BeenAttackedThisTurn",
        "BoardLocation",
        "BoardLocationEntity",
        "Boss",
        "BossImmunity",
        "BossPhase",
        "CardActive",
        "CardArea",
        "Card",
        "CardFlipped",
        "CardInPileIndex",
        "CardInteractable",
        "CardMove",
        "CardMoveFraction",
        "CardMoveListener",
        "CardMoveRemovedListener",
        "CardPile",
        "CardsInPile",
        "Channelling",
        "ChooseRoom",
        "ChosenRoom",
        "CollectedGold",
        "CollectedKeys",
        "CurrentUIAction",
        "DeckInventory",
        "DefenseValue",
        "DefenseValueModifier",
        "Destroyed",
        "DungeonRunDeck",
        "DungeonRunStats",
        "EnemiesDefeated",
        "Enemy",
        "Ethereal",
        "FinalAttackValue",
        "FinalDefenseValue",
        "FinalSpellTarget",
        "Floor",
        "FloorSeed",
        "FloorWon",
        "ForcedNextMezzanineNumber",
        "GameAnyRoomClearedListener",
        "GameAttackValueListener",
        "GameAttackValueModifierListener",
        "GameBoardLocationListener",
        "GameCardActiveListener",
        "GameCardActiveRemovedListener",
        "GameCardAreaListener",
        "GameCardsInPileListener",
        "GameChannellingListener",
        "GameCollectedGoldListener",
        "GameCollectedKeysListener",
        "GameDefenseValueListener",
        "GameDefenseValueModifierListener",
        "GameDestroyedListener",
        "GameDungeonRunStatsListener",
        "GameEnemiesDefeatedListener",
        "GameFinalAttackValueListener",
        "GameFinalDefenseValueListener",
        "GameFinalSpellTargetListener",
        "GameHealthListener",
        "GameQuestStateListener",
        "GameRoomStatsListener",
        "GameTeleportCounterListener",
        "GameTurnListener",
        "GlobalBuffs",
        "Health",
        "Hero",
        "HeroDied",
        "HeroRoomState",
        "ID",
        "ImmunityToAuras",
        "ImmunityToFire",
        "ImmunityToHoly",
        "ImmunityToLightning",
        "ImmunityToPoison",
        "ImmunityToPush",
        "ImmunityToScrolls",
        "ImmunityToSleep",
        "ImmunityToSpells",
        "ImmunityToTrinkets",
        "ImmunityToWeaponAttacks",
        "IngameTick",
        "Inscription",
        "LineOfSightVia",
        "LootDrop",
        "MapLocation",
        "MovedThisTurn",
        "MoveToNextFloor",
        "NumBacktracks",
        "OnMezzanine",
        "OnSale",
        "OriginRelevant",
        "Poison",
        "Position",
        "PositionListener",
        "PreviousBoardLocation",
        "Projectile",
        "ProjectileMovement",
        "QuestDetails",
        "QuestID",
        "QuestState",
        "QueuedUIAction",
        "QuickTurn",
        "ReachableVia",
        "RoomCleared",
        "Room",
        "RoomPhase",
        "RoomStats",
        "Rotation",
        "RotationListener",
        "RunAccessibilityOptions",
        "RunDifficulty",
        "RunLost",
        "Scale",
        "ScaleListener",
        "Sleeping",
        "SoaringShieldReference",
        "SoundTrigger",
        "SoundTriggerListener",
        "SpellInteractable",
        "SpentMoney",
        "SpentWingedKey",
        "Stealth",
        "StickyOffset",
        "TalkToNPC",
        "TalkToQuestGiver",
        "TelegraphedMove",
        "TeleportableLocation",
        "TeleportCounter",
        "Temporary",
        "TrinketCounter",
        "Turn",
        "UIActionQueue",
        "UIActionQueueListener",
        "UIMouseHovered",
        "UITouchPressed",
        "UndosLeft"
    };

    /// <summary>
    /// Component classes in the same index order as componentNames, one per constant and 153 in
    /// all. For example, Health is 81 and componentTypes[81] is typeof(HealthComponent). An Entitas
    /// ContextInfo pairs names[i] with types[i], so swapping an entry in one array but not the
    /// other attaches the wrong name to a type.
    /// </summary>
    public static readonly System.Type[] componentTypes = {
        typeof(AcceptQuestComponent),
        typeof(ActionDataComponent),
        typeof(ActionDataListenerComponent),
        typeof(ActionExecutorComponent),
        typeof(ActionInterceptorSourceComponent),
        typeof(AffectedCardsComponent),
        typeof(AnimationTriggerComponent),
        typeof(AnimationTriggerListenerComponent),
        typeof(AnyAnimationTriggerListenerComponent),
        typeof(Approachable8NeighborComponent),
        typeof(AttackedThisTurnComponent),
        typeof(AttackingWithWeaponComponent),
        typeof(AttackValueComponent),
        typeof(AttackValueModifierComponent),
        typeof(BacktrackPunishmentComponent),
        typeof(BanishedCardsComponent),
        typeof(BeenAttackedThisTurnComponent),
        typeof(BoardLocationComponent),
        typeof(BoardLocationEntityComponent),
        typeof(BossComponent),
        typeof(BossImmunityComponent),
        typeof(BossPhaseComponent),
        typeof(CardActiveComponent),
        typeof(CardAreaComponent),
        typeof(CardComponent),
        typeof(CardFlippedComponent),
        typeof(CardInPileIndexComponent),
        typeof(CardInteractableComponent),
        typeof(CardMoveComponent),
        typeof(CardMoveFractionComponent),
        typeof(CardMoveListenerComponent),
        typeof(CardMoveRemovedListenerComponent),
        typeof(CardPileComponent),
        typeof(CardsInPileComponent),
        typeof(ChannellingComponent),
        typeof(ChooseRoomComponent),
        typeof(ChosenRoomComponent),
        typeof(CollectedGoldComponent),
        typeof(CollectedKeysComponent),
        typeof(CurrentUIActionComponent),
        typeof(DeckInventoryComponent),
        typeof(DefenseValueComponent),
        typeof(DefenseValueModifierComponent),
        typeof(DestroyedComponent),
        typeof(DungeonRunDeckComponent),
        typeof(DungeonRunStatsComponent),
        typeof(EnemiesDefeatedComponent),
        typeof(EnemyComponent),
        typeof(EtherealComponent),
        typeof(FinalAttackValueComponent),
        typeof(FinalDefenseValueComponent),
        typeof(FinalSpellTargetComponent),
        typeof(FloorComponent),
        typeof(FloorSeedComponent),
        typeof(FloorWonComponent),
        typeof(ForcedNextMezzanineNumberComponent),
        typeof(GameAnyRoomClearedListenerComponent),
        typeof(GameAttackValueListenerComponent),
        typeof(GameAttackValueModifierListenerComponent),
        typeof(GameBoardLocationListenerComponent),
        typeof(GameCardActiveListenerComponent),
        typeof(GameCardActiveRemovedListenerComponent),
        typeof(GameCardAreaListenerComponent),
        typeof(GameCardsInPileListenerComponent),
        typeof(GameChannellingListenerComponent),
        typeof(GameCollectedGoldListenerComponent),
        typeof(GameCollectedKeysListenerComponent),
        typeof(GameDefenseValueListenerComponent),
        typeof(GameDefenseValueModifierListenerComponent),
        typeof(GameDestroyedListenerComponent),
        typeof(GameDungeonRunStatsListenerComponent),
        typeof(GameEnemiesDefeatedListenerComponent),
        typeof(GameFinalAttackValueListenerComponent),
        typeof(GameFinalDefenseValueListenerComponent),
        typeof(GameFinalSpellTargetListenerComponent),
        typeof(GameHealthListenerComponent),
        typeof(GameQuestStateListenerComponent),
        typeof(GameRoomStatsListenerComponent),
        typeof(GameTeleportCounterListenerComponent),
        typeof(GameTurnListenerComponent),
        typeof(GlobalBuffsComponent),
        typeof(HealthComponent),
        typeof(HeroComponent),
        typeof(HeroDiedComponent),
        typeof(HeroRoomStateComponent),
        typeof(IDComponent),
        typeof(ImmunityToAurasComponent),
        typeof(ImmunityToFireComponent),
        typeof(ImmunityToHolyComponent),
        typeof(ImmunityToLightningComponent),
        typeof(ImmunityToPoisonComponent),
        typeof(ImmunityToPushComponent),
        typeof(ImmunityToScrollsComponent),
        typeof(ImmunityToSleepComponent),
        typeof(ImmunityToSpellsComponent),
        typeof(ImmunityToTrinketsComponent),
        typeof(ImmunityToWeaponAttacksComponent),
        typeof(IngameTickComponent),
        typeof(InscriptionComponent),
        typeof(LineOfSightViaComponent),
        typeof(LootDropComponent),
        typeof(MapLocationComponent),
        typeof(MovedThisTurnComponent),
        typeof(MoveToNextFloorComponent),
        typeof(NumBacktracksComponent),
        typeof(OnMezzanineComponent),
        typeof(OnSaleComponent),
        typeof(OriginRelevantComponent),
        typeof(PoisonComponent),
        typeof(PositionComponent),
        typeof(PositionListenerComponent),
        typeof(PreviousBoardLocationComponent),
        typeof(ProjectileComponent),
        typeof(ProjectileMovementComponent),
        typeof(QuestDetailsComponent),
        typeof(QuestIDComponent),
        typeof(QuestStateComponent),
        typeof(QueuedUIActionComponent),
        typeof(QuickTurnComponent),
        typeof(ReachableViaComponent),
        typeof(RoomClearedComponent),
        typeof(RoomComponent),
        typeof(RoomPhaseComponent),
        typeof(RoomStatsComponent),
        typeof(RotationComponent),
        typeof(RotationListenerComponent),
        typeof(RunAccessibilityOptionsComponent),
        typeof(RunDifficultyComponent),
        typeof(RunLostComponent),
        typeof(ScaleComponent),
        typeof(ScaleListenerComponent),
        typeof(SleepingComponent),
        typeof(SoaringShieldReferenceComponent),
        typeof(SoundTriggerComponent),
        typeof(SoundTriggerListenerComponent),
        typeof(SpellInteractableComponent),
        typeof(SpentMoneyComponent),
        typeof(SpentWingedKeyComponent),
        typeof(StealthComponent),
        typeof(StickyOffsetComponent),
        typeof(TalkToNPCComponent),
        typeof(TalkToQuestGiverComponent),
        typeof(TelegraphedMoveComponent),
        typeof(TeleportableLocationComponent),
        typeof(TeleportCounterComponent),
        typeof(TemporaryComponent),
        typeof(TrinketCounterComponent),
        typeof(TurnComponent),
        typeof(UIActionQueueComponent),
        typeof(UIActionQueueListenerComponent),
        typeof(UIMouseHoveredComponent),
        typeof(UITouchPressedComponent),
        typeof(UndosLeftComponent)
    };
}
