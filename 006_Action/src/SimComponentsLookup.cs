/// <summary>
/// Gives every component of the simulation context a fixed integer index, a matching name and a
/// matching type, so an index can select a slot in arrays of TotalComponents entries. The constants
/// run without gaps from 0 to 127, and both arrays list their entries in the same order, so
/// componentNames[i] and componentTypes[i] describe the component whose constant equals i. The
/// order follows the full type names compared without regard to case. Every component shown here
/// that carries [Sim] has an entry. Components that carry only [Game], such as
/// ProjectileMovementComponent, RoomPhaseComponent and UIActionQueueComponent, have none.
/// </summary>
public static class SimComponentsLookup
{
    /// <summary>
    /// Indexing starts at zero. Because the values are consecutive, inserting a component anywhere
    /// shifts every later constant by one. For example, adding a component that sorts before Card
    /// would move Card from 20 to 21, and every name and type after it would move to the next slot
    /// as well.
    /// </summary>
    public const int AcceptQuest = 0;
    public const int ActionData = 1;
    /// <summary>
    /// ActionData and ActionExecutor are the two components that ActionService matches on when it
    /// checks for running or pending actions. AddAction, which works through IGameOrSimContext,
    /// attaches ActionData to a new entity.
    /// </summary>
    public const int ActionExecutor = 2;
    public const int ActionInterceptorSource = 3;
    public const int AffectedCards = 4;
    public const int Approachable8Neighbor = 5;
    /// <summary>
    /// Components with a FlagPrefix attribute and no fields, such as AttackedThisTurn and
    /// BossImmunity, still take up a full index here like any component that has data.
    /// </summary>
    public const int AttackedThisTurn = 6;
    public const int AttackingWithWeapon = 7;
    /// <summary>
    /// AttackValue comes after AttackingWithWeapon because names are compared without regard to
    /// case: the lowercase i in Attacking sorts before V. An ordinal comparison would put the
    /// uppercase V first and swap the two.
    /// </summary>
    public const int AttackValue = 8;
    public const int AttackValueModifier = 9;
    public const int BacktrackPunishment = 10;
    public const int BanishedCards = 11;
    public const int BeenAttackedThisTurn = 12;
    public const int BoardLocation = 13;
    public const int BoardLocationEntity = 14;
    public const int Boss = 15;
    public const int BossImmunity = 16;
    public const int BossPhase = 17;
    public const int CardActive = 18;
    public const int CardArea = 19;
    /// <summary>
    /// Card falls between CardArea and CardFlipped because the full type name CardComponent is
    /// compared, and its C sorts after the A of CardAreaComponent and before the F of
    /// CardFlippedComponent.
    /// </summary>
    public const int Card = 20;
    public const int CardFlipped = 21;
    public const int CardInPileIndex = 22;
    public const int CardInteractable = 23;
    public const int CardPile = 24;
    public const int CardsInPile = 25;
    public const int Channelling = 26;
    public const int ChooseRoom = 27;
    public const int ChosenRoom = 28;
    public const int CollectedGold = 29;
    public const int CollectedKeys = 30;
    public const int DeckInventory = 31;
    public const int DefenseValue = 32;
    public const int DefenseValueModifier = 33;
    public const int DepthCounter = 34;
    public const int Destroyed = 35;
    public const int DungeonRunDeck = 36;
    public const int DungeonRunStats = 37;
    public const int EnemiesDefeated = 38;
    public const int Enemy = 39;
    public const int Ethereal = 40;
    public const int FinalAttackValue = 41;
    public const int FinalDefenseValue = 42;
    public const int FinalSpellTarget = 43;
    public const int Floor = 44;
    public const int FloorSeed = 45;
    public const int ForcedNextMezzanineNumber = 46;
    public const int GlobalBuffs = 47;
    public const int Health = 48;
    public const int Hero = 49;
    public const int HeroRoomState = 50;
    /// <summary>
    /// ID sorts before the ImmunityTo entries because IDComponent and ImmunityTo are compared
    /// without regard to case, so d comes before m.
    /// </summary>
    public const int ID = 51;
    /// <summary>
    /// The twelve immunity components take up the consecutive indices 52 to 63, ordered by what
    /// they protect against.
    /// </summary>
    public const int ImmunityToAuras = 52;
    public const int ImmunityToFalling = 53;
    public const int ImmunityToFire = 54;
    public const int ImmunityToHoly = 55;
    public const int ImmunityToLightning = 56;
    public const int ImmunityToPoison = 57;
    public const int ImmunityToPush = 58;
    public const int ImmunityToScrolls = 59;
    public const int ImmunityToSleep = 60;
    public const int ImmunityToSpells = 61;
    public const int ImmunityToTrinkets = 62;
    public const int ImmunityToWeaponAttacks = 63;
    public const int IngameTick = 64;
    public const int Inscription = 65;
    public const int LineOfSight8DirectionVia = 66;
    public const int LineOfSightVia = 67;
    public const int LootDrop = 68;
    public const int MapLocation = 69;
    public const int MovedThisTurn = 70;
    public const int NumBacktracks = 71;
    public const int OnMezzanine = 72;
    public const int OnSale = 73;
    public const int OriginRelevant = 74;
    public const int Poison = 75;
    /// <summary>
    /// PreviousBoardLocation is kept separate from BoardLocation at 13, so an entity can hold both
    /// its current location and its earlier one at the same time.
    /// </summary>
    public const int PreviousBoardLocation = 76;
    public const int QuestDetails = 77;
    public const int QuestID = 78;
    public const int QuestState = 79;
    public const int QuickTurn = 80;
    public const int ReachableVia = 81;
    public const int RoomCleared = 82;
    /// <summary>
    /// Room comes after RoomCleared and before RoomStats because the full names
    /// RoomClearedComponent, RoomComponent and RoomStatsComponent sort by the letters l, C and S at
    /// the point where they differ.
    /// </summary>
    public const int Room = 83;
    public const int RoomStats = 84;
    public const int RunAccessibilityOptions = 85;
    public const int RunDifficulty = 86;
    /// <summary>
    /// Indices 87 to 111 hold the listener components. Each component shown with both
    /// [Event(EventTarget.Self)] and [Sim] has a matching Sim…Listener entry, for example
    /// SimAttackValueListener for AttackValueComponent and SimQuestStateListener for
    /// QuestStateComponent. QuickTurnComponent carries [Sim] but no [Event], so it has no listener
    /// entry.
    /// </summary>
    public const int SimActionDataListener = 87;
    /// <summary>
    /// SimAnyRoomClearedListener is named for "any" rather than for a single entity, which sets it
    /// apart from the per-entity listeners around it.
    /// </summary>
    public const int SimAnyRoomClearedListener = 88;
    public const int SimAttackValueListener = 89;
    public const int SimAttackValueModifierListener = 90;
    public const int SimBoardLocationListener = 91;
    public const int SimCardActiveListener = 92;
    public const int SimCardActiveRemovedListener = 93;
    public const int SimCardAreaListener = 94;
    public const int SimCardsInPileListener = 95;
    public const int SimChannellingListener = 96;
    public const int SimCollectedGoldListener = 97;
    public const int SimCollectedKeysListener = 98;
    public const int SimDefenseValueListener = 99;
    public const int SimDefenseValueModifierListener = 100;
    public const int SimDestroyedListener = 101;
    public const int SimDungeonRunStatsListener = 102;
    public const int SimEnemiesDefeatedListener = 103;
    public const int SimFinalAttackValueListener = 104;
    public const int SimFinalDefenseValueListener = 105;
    public const int SimFinalSpellTargetListener = 106;
    public const int SimHealthListener = 107;
    public const int SimQuestStateListener = 108;
    public const int SimRoomStatsListener = 109;
    public const int SimTeleportCounterListener = 110;
    public const int SimTurnListener = 111;
    /// <summary>
    /// Sleeping, Stealth at 117 and Poison at 75 each hold a single int value, yet each still needs
    /// its own index.
    /// </summary>
    public const int Sleeping = 112;
    /// <summary>
    /// SoaringShieldReference stores an EntityID that points to another entity, not to an index in
    /// this table.
    /// </summary>
    public const int SoaringShieldReference = 113;
    public const int SpellInteractable = 114;
    public const int SpentMoney = 115;
    public const int SpentWingedKey = 116;
    public const int Stealth = 117;
    public const int StickyOffset = 118;
    public const int TalkToNPC = 119;
    public const int TalkToQuestGiver = 120;
    public const int TelegraphedMove = 121;
    public const int TeleportableLocation = 122;
    public const int TeleportCounter = 123;
    public const int Temporary = 124;
    public const int TrinketCounter = 125;
    public const int Turn = 126;
    /// <summary>
    /// UndosLeft is the last constant, and its value 127 must stay one less than TotalComponents.
    /// </summary>
    public const int UndosLeft = 127;

    /// <summary>
    /// Equals the highest index plus one, 127 + 1 = 128, and matches the length of both arrays
    /// below. A new component needs a constant, a name, a type and a larger total, all added
    /// together, or the lookups by index will fall out of step.
    /// </summary>
    public const int TotalComponents = 128;

    /// <summary>
    /// Each name is the type name without the Component suffix, placed at the index given by its
    /// constant. For example, Hero is 49, so componentNames[49] is "Hero", and
    /// SimComponentsLookup.TeleportCounter is 123, which reads "TeleportCounter".
    /// </summary>
    public static readonly string[] componentNames =
    {
        "AcceptQuest",
        "ActionData",
        "ActionExecutor",
        "ActionInterceptorSource",
        "AffectedCards",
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
        "CardPile",
        "CardsInPile",
        "Channelling",
        "ChooseRoom",
        "ChosenRoom",
        "CollectedGold",
        "CollectedKeys",
        "DeckInventory",
        "DefenseValue",
        "DefenseValueModifier",
        "DepthCounter",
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
        "ForcedNextMezzanineNumber",
        "GlobalBuffs",
        "Health",
        "Hero",
        "HeroRoomState",
        "ID",
        "ImmunityToAuras",
        "ImmunityToFalling",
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
        "LineOfSight8DirectionVia",
        "LineOfSightVia",
        "LootDrop",
        "MapLocation",
        "MovedThisTurn",
        "NumBacktracks",
        "OnMezzanine",
        "OnSale",
        "OriginRelevant",
        "Poison",
        "PreviousBoardLocation",
        "QuestDetails",
        "QuestID",
        "QuestState",
        "QuickTurn",
        "ReachableVia",
        "RoomCleared",
        "Room",
        "RoomStats",
        "RunAccessibilityOptions",
        "RunDifficulty",
        "SimActionDataListener",
        "SimAnyRoomClearedListener",
        "SimAttackValueListener",
        "SimAttackValueModifierListener",
        "SimBoardLocationListener",
        "SimCardActiveListener",
        "SimCardActiveRemovedListener",
        "SimCardAreaListener",
        "SimCardsInPileListener",
        "SimChannellingListener",
        "SimCollectedGoldListener",
        "SimCollectedKeysListener",
        "SimDefenseValueListener",
        "SimDefenseValueModifierListener",
        "SimDestroyedListener",
        "SimDungeonRunStatsListener",
        "SimEnemiesDefeatedListener",
        "SimFinalAttackValueListener",
        "SimFinalDefenseValueListener",
        "SimFinalSpellTargetListener",
        "SimHealthListener",
        "SimQuestStateListener",
        "SimRoomStatsListener",
        "SimTeleportCounterListener",
        "SimTurnListener",
        "Sleeping",
        "SoaringShieldReference",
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
        "UndosLeft"
    };

    /// <summary>
    /// Runs parallel to componentNames. Hero is 49, so componentTypes[49] is typeof(HeroComponent),
    /// and Poison is 75, so componentTypes[75] is typeof(PoisonComponent). Changing the order of
    /// this array without changing the constants and the names in step would make an index resolve
    /// to the wrong component type.
    /// </summary>
    public static readonly System.Type[] componentTypes =
    {
        typeof(AcceptQuestComponent),
        typeof(ActionDataComponent),
        typeof(ActionExecutorComponent),
        typeof(ActionInterceptorSourceComponent),
        typeof(AffectedCardsComponent),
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
        typeof(CardPileComponent),
        typeof(CardsInPileComponent),
        typeof(ChannellingComponent),
        typeof(ChooseRoomComponent),
        typeof(ChosenRoomComponent),
        typeof(CollectedGoldComponent),
        typeof(CollectedKeysComponent),
        typeof(DeckInventoryComponent),
        typeof(DefenseValueComponent),
        typeof(DefenseValueModifierComponent),
        typeof(DepthCounterComponent),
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
        typeof(ForcedNextMezzanineNumberComponent),
        typeof(GlobalBuffsComponent),
        typeof(HealthComponent),
        typeof(HeroComponent),
        typeof(HeroRoomStateComponent),
        typeof(IDComponent),
        typeof(ImmunityToAurasComponent),
        typeof(ImmunityToFallingComponent),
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
        typeof(LineOfSight8DirectionViaComponent),
        typeof(LineOfSightViaComponent),
        typeof(LootDropComponent),
        typeof(MapLocationComponent),
        typeof(MovedThisTurnComponent),
        typeof(NumBacktracksComponent),
        typeof(OnMezzanineComponent),
        typeof(OnSaleComponent),
        typeof(OriginRelevantComponent),
        typeof(PoisonComponent),
        typeof(PreviousBoardLocationComponent),
        typeof(QuestDetailsComponent),
        typeof(QuestIDComponent),
        typeof(QuestStateComponent),
        typeof(QuickTurnComponent),
        typeof(ReachableViaComponent),
        typeof(RoomClearedComponent),
        typeof(RoomComponent),
        typeof(RoomStatsComponent),
        typeof(RunAccessibilityOptionsComponent),
        typeof(RunDifficultyComponent),
        typeof(SimActionDataListenerComponent),
        typeof(SimAnyRoomClearedListenerComponent),
        typeof(SimAttackValueListenerComponent),
        typeof(SimAttackValueModifierListenerComponent),
        typeof(SimBoardLocationListenerComponent),
        typeof(SimCardActiveListenerComponent),
        typeof(SimCardActiveRemovedListenerComponent),
        typeof(SimCardAreaListenerComponent),
        typeof(SimCardsInPileListenerComponent),
        typeof(SimChannellingListenerComponent),
        typeof(SimCollectedGoldListenerComponent),
        typeof(SimCollectedKeysListenerComponent),
        typeof(SimDefenseValueListenerComponent),
        typeof(SimDefenseValueModifierListenerComponent),
        typeof(SimDestroyedListenerComponent),
        typeof(SimDungeonRunStatsListenerComponent),
        typeof(SimEnemiesDefeatedListenerComponent),
        typeof(SimFinalAttackValueListenerComponent),
        typeof(SimFinalDefenseValueListenerComponent),
        typeof(SimFinalSpellTargetListenerComponent),
        typeof(SimHealthListenerComponent),
        typeof(SimQuestStateListenerComponent),
        typeof(SimRoomStatsListenerComponent),
        typeof(SimTeleportCounterListenerComponent),
        typeof(SimTurnListenerComponent),
        typeof(SleepingComponent),
        typeof(SoaringShieldReferenceComponent),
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
        typeof(UndosLeftComponent)
    };
}
