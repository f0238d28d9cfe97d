/// <summary>
/// Gives every component kind of the Sim context a fixed integer index, and pairs that index with a
/// name in componentNames and a type in componentTypes, so the constant X, componentNames[X] and
/// componentTypes[X] all describe one component. Entries run in alphabetical order of the component
/// type names, ignoring case. Components declared with only the Game attribute, such as
/// PositionComponent, ScaleComponent and RoomPhaseComponent, have no entry here, while those tagged
/// Sim, such as HeroComponent, do. Adding, removing or renaming a Sim component shifts every later
/// index, so all three lists must change together.
/// </summary>
public static class SimComponentsLookup {

    /// <summary>
    /// Indices start at zero and rise by one with no gaps, so each constant is usable directly as a
    /// position in both arrays; AcceptQuest at 0 selects "AcceptQuest" and
    /// typeof(AcceptQuestComponent).
    /// </summary>
    public const int AcceptQuest = 0;
    /// <summary>
    /// ActionService matches ActionExecutor through GameMatcher, which belongs to the game context;
    /// this table only numbers the component within the Sim context, here as 1.
    /// </summary>
    public const int ActionExecutor = 1;
    public const int ActionInterceptorSource = 2;
    public const int AffectedCards = 3;
    public const int Approachable8Neighbor = 4;
    /// <summary>
    /// Flag components with no fields, such as AttackedThisTurn and the ImmunityTo entries declared
    /// with FlagPrefix("has"), still take a full slot; an index says nothing about whether its
    /// component holds data.
    /// </summary>
    public const int AttackedThisTurn = 5;
    public const int AttackingWithWeapon = 6;
    /// <summary>
    /// AttackValue at 7 and FinalAttackValue at 39 are separate component types, so one entity can
    /// hold its base value and its computed final value at the same time under two indices.
    /// </summary>
    public const int AttackValue = 7;
    public const int AttackValueModifier = 8;
    public const int BacktrackPunishment = 9;
    public const int BanishedCards = 10;
    public const int BeenAttackedThisTurn = 11;
    public const int BoardLocation = 12;
    public const int BoardLocationEntity = 13;
    public const int Boss = 14;
    public const int BossImmunity = 15;
    public const int BossPhase = 16;
    public const int CardActive = 17;
    public const int CardArea = 18;
    /// <summary>
    /// Card at 19 comes after CardActive and CardArea because the ordering compares whole type
    /// names, and "CardComponent" sorts after "CardAreaComponent"; look an index up through its
    /// constant rather than by counting positions.
    /// </summary>
    public const int Card = 19;
    public const int CardFlipped = 20;
    public const int CardInPileIndex = 21;
    public const int CardInteractable = 22;
    public const int CardPile = 23;
    public const int CardsInPile = 24;
    public const int Channelling = 25;
    public const int ChooseRoom = 26;
    public const int ChosenRoom = 27;
    /// <summary>
    /// CollectedGold at 28 and CollectedKeys at 29 are unique components in the component file, and
    /// each has a matching listener entry further down, SimCollectedGoldListener at 92 and
    /// SimCollectedKeysListener at 93.
    /// </summary>
    public const int CollectedGold = 28;
    public const int CollectedKeys = 29;
    public const int DeckInventory = 30;
    public const int DefenseValue = 31;
    public const int DefenseValueModifier = 32;
    public const int Destroyed = 33;
    public const int DungeonRunDeck = 34;
    public const int DungeonRunStats = 35;
    public const int EnemiesDefeated = 36;
    public const int Enemy = 37;
    public const int Ethereal = 38;
    public const int FinalAttackValue = 39;
    public const int FinalDefenseValue = 40;
    public const int FinalSpellTarget = 41;
    public const int Floor = 42;
    public const int FloorSeed = 43;
    public const int ForcedNextMezzanineNumber = 44;
    public const int GlobalBuffs = 45;
    /// <summary>
    /// Health at 46 indexes HealthComponent with its value and max fields; its listener entry
    /// SimHealthListener sits at 102.
    /// </summary>
    public const int Health = 46;
    public const int Hero = 47;
    public const int HeroRoomState = 48;
    /// <summary>
    /// ID at 49 is the Sim index of IDComponent, whose value field carries a PrimaryEntityIndex
    /// attribute in the component file.
    /// </summary>
    public const int ID = 49;
    public const int ImmunityToAuras = 50;
    public const int ImmunityToFire = 51;
    public const int ImmunityToHoly = 52;
    public const int ImmunityToLightning = 53;
    public const int ImmunityToPoison = 54;
    public const int ImmunityToPush = 55;
    public const int ImmunityToScrolls = 56;
    public const int ImmunityToSleep = 57;
    public const int ImmunityToSpells = 58;
    public const int ImmunityToTrinkets = 59;
    public const int ImmunityToWeaponAttacks = 60;
    public const int IngameTick = 61;
    public const int Inscription = 62;
    public const int LineOfSightVia = 63;
    public const int LootDrop = 64;
    public const int MapLocation = 65;
    /// <summary>
    /// MovedThisTurn at 66 does not implement IPersistableComponent in the component file, and
    /// neither do AttackedThisTurn, QuickTurn, FinalAttackValue or ForcedNextMezzanineNumber, so
    /// having an index here does not mean a component is persisted.
    /// </summary>
    public const int MovedThisTurn = 66;
    public const int NumBacktracks = 67;
    public const int OnMezzanine = 68;
    public const int OnSale = 69;
    public const int OriginRelevant = 70;
    public const int Poison = 71;
    public const int PreviousBoardLocation = 72;
    public const int QuestDetails = 73;
    public const int QuestID = 74;
    public const int QuestState = 75;
    /// <summary>
    /// QuickTurn at 76 is a unique UI flag component that is also tagged Sim, so it gets an index
    /// here, while UI components tagged Game only, such as RoomPhase and CurrentUIAction, do not.
    /// </summary>
    public const int QuickTurn = 76;
    public const int ReachableVia = 77;
    public const int RoomCleared = 78;
    public const int Room = 79;
    public const int RoomStats = 80;
    public const int RunAccessibilityOptions = 81;
    public const int RunDifficulty = 82;
    /// <summary>
    /// Indices 83 through 106 hold listener component types whose names begin with Sim; they are
    /// numbered like any other component and sort by name between RunDifficulty and Sleeping.
    /// </summary>
    public const int SimAnyRoomClearedListener = 83;
    public const int SimAttackValueListener = 84;
    public const int SimAttackValueModifierListener = 85;
    public const int SimBoardLocationListener = 86;
    public const int SimCardActiveListener = 87;
    public const int SimCardActiveRemovedListener = 88;
    public const int SimCardAreaListener = 89;
    public const int SimCardsInPileListener = 90;
    public const int SimChannellingListener = 91;
    /// <summary>
    /// Several listener names match Sim components declared with Event(EventTarget.Self) in the
    /// component file, for example CollectedGold, QuestState, Health and Turn; HeroComponent, which
    /// has no Event attribute, has no listener entry.
    /// </summary>
    public const int SimCollectedGoldListener = 92;
    public const int SimCollectedKeysListener = 93;
    public const int SimDefenseValueListener = 94;
    public const int SimDefenseValueModifierListener = 95;
    public const int SimDestroyedListener = 96;
    public const int SimDungeonRunStatsListener = 97;
    public const int SimEnemiesDefeatedListener = 98;
    public const int SimFinalAttackValueListener = 99;
    public const int SimFinalDefenseValueListener = 100;
    public const int SimFinalSpellTargetListener = 101;
    public const int SimHealthListener = 102;
    public const int SimQuestStateListener = 103;
    public const int SimRoomStatsListener = 104;
    public const int SimTeleportCounterListener = 105;
    public const int SimTurnListener = 106;
    public const int Sleeping = 107;
    public const int SoaringShieldReference = 108;
    public const int SpellInteractable = 109;
    public const int SpentMoney = 110;
    public const int SpentWingedKey = 111;
    public const int Stealth = 112;
    public const int StickyOffset = 113;
    public const int TalkToNPC = 114;
    public const int TalkToQuestGiver = 115;
    public const int TelegraphedMove = 116;
    public const int TeleportableLocation = 117;
    public const int TeleportCounter = 118;
    public const int Temporary = 119;
    public const int TrinketCounter = 120;
    public const int Turn = 121;
    /// <summary>
    /// UndosLeft at 122 is the highest index; a new component sorting after it would take 123 and
    /// raise TotalComponents to 124.
    /// </summary>
    public const int UndosLeft = 122;

    /// <summary>
    /// One past the highest index, 122 + 1 = 123, and the length both arrays must have; a loop from
    /// 0 to TotalComponents - 1 visits every component once.
    /// </summary>
    public const int TotalComponents = 123;

    /// <summary>
    /// Holds each component's short name without the "Component" suffix in index order, so
    /// componentNames[Health] yields "Health" and componentNames[121] yields "Turn".
    /// </summary>
    public static readonly string[] componentNames = {
        "AcceptQuest",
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
    /// Lists the component classes in the same order as the names; componentTypes[Health] is
    /// typeof(HealthComponent) and componentTypes[Hero] is typeof(HeroComponent), so a name and a
    /// type belong together when they share one index.
    /// </summary>
    public static readonly System.Type[] componentTypes = {
        typeof(AcceptQuestComponent),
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
