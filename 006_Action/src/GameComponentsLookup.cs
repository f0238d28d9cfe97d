/// <summary>
/// Gives every component of the Game context a fixed integer index and keeps two arrays in step
/// with those indices. componentNames holds the name and componentTypes the component class, so
/// position i of each array describes the component whose constant equals i. The indices run
/// without gaps from 0 to 155, and TotalComponents gives their count, 156, one past the last index.
/// Entries follow the component type names in alphabetical order, ignoring case. Adding or removing
/// a component therefore renumbers every constant after it, and the constants and both arrays must
/// change together.
/// </summary>
public static class GameComponentsLookup {
    /// <summary>
    /// Numbering starts at zero so each constant can be used directly as a position in
    /// componentNames and componentTypes; AcceptQuest sits at position 0 of both arrays.
    /// </summary>
    public const int AcceptQuest = 0;
    public const int ActionData = 1;
    public const int ActionExecutor = 2;
    public const int ActionInterceptorSource = 3;
    public const int AffectedCards = 4;
    public const int AnimationTrigger = 5;
    public const int AnimationTriggerListener = 6;
    public const int AnyAnimationTriggerListener = 7;
    public const int Approachable8Neighbor = 8;
    public const int AttackedThisTurn = 9;
    public const int AttackingWithWeapon = 10;
    /// <summary>
    /// The order ignores case: AttackValue at 11 comes after AttackingWithWeapon at 10 because v
    /// follows i. A plain ordinal comparison would put the capital V of AttackValue first.
    /// </summary>
    public const int AttackValue = 11;
    public const int AttackValueModifier = 12;
    public const int BacktrackPunishment = 13;
    public const int BanishedCards = 14;
    public const int BeenAttackedThisTurn = 15;
    public const int BoardLocation = 16;
    /// <summary>
    /// BoardLocation takes 16 and BoardLocationEntity 17 because the full type names
    /// BoardLocationComponent and BoardLocationEntityComponent first differ at c against e.
    /// </summary>
    public const int BoardLocationEntity = 17;
    /// <summary>
    /// Boss at 18 precedes BossImmunity at 19 and BossPhase at 20, since BossComponent differs from
    /// the other two at c, which sorts before i and p.
    /// </summary>
    public const int Boss = 18;
    public const int BossImmunity = 19;
    public const int BossPhase = 20;
    public const int CardActive = 21;
    public const int CardArea = 22;
    /// <summary>
    /// Card sits at 23, after CardActive at 21 and CardArea at 22, because the order compares full
    /// type names. CardComponent differs from CardActiveComponent and CardAreaComponent at c
    /// against a.
    /// </summary>
    public const int Card = 23;
    public const int CardFlipped = 24;
    public const int CardInPileIndex = 25;
    public const int CardInteractable = 26;
    public const int CardMove = 27;
    /// <summary>
    /// The four CardMove entries from 27 to 30 fall in the order c, f, l, r by the letter after
    /// CardMove: the base component, then Fraction, Listener and RemovedListener.
    /// </summary>
    public const int CardMoveFraction = 28;
    public const int CardMoveListener = 29;
    public const int CardMoveRemovedListener = 30;
    public const int CardPile = 31;
    /// <summary>
    /// CardPile at 31 comes before CardsInPile at 32, since the names first differ at p against s.
    /// </summary>
    public const int CardsInPile = 32;
    public const int Channelling = 33;
    public const int ChooseRoom = 34;
    /// <summary>
    /// ChooseRoom takes 34 and ChosenRoom 35 because the names first differ at o against s.
    /// </summary>
    public const int ChosenRoom = 35;
    public const int CollectedGold = 36;
    public const int CollectedKeys = 37;
    public const int CurrentUIAction = 38;
    public const int DeckInventory = 39;
    public const int DefenseValue = 40;
    public const int DefenseValueModifier = 41;
    public const int DepthCounter = 42;
    public const int Destroyed = 43;
    public const int DungeonRunDeck = 44;
    public const int DungeonRunStats = 45;
    public const int EnemiesDefeated = 46;
    public const int Enemy = 47;
    /// <summary>
    /// EnemiesDefeated at 46 precedes Enemy at 47 because EnemiesDefeatedComponent and
    /// EnemyComponent first differ at i against y.
    /// </summary>
    public const int Ethereal = 48;
    public const int FinalAttackValue = 49;
    public const int FinalDefenseValue = 50;
    public const int FinalSpellTarget = 51;
    public const int Floor = 52;
    public const int FloorSeed = 53;
    public const int FloorWon = 54;
    public const int ForcedNextMezzanineNumber = 55;
    /// <summary>
    /// Indices 56 through 80 form one contiguous run of 25 components whose names start with Game
    /// and end with Listener. Other listener components, such as AnimationTriggerListener at 6 or
    /// PositionListener at 113, are placed by their own names, not grouped here.
    /// </summary>
    public const int GameActionDataListener = 56;
    public const int GameAnyRoomClearedListener = 57;
    public const int GameAttackValueListener = 58;
    public const int GameAttackValueModifierListener = 59;
    public const int GameBoardLocationListener = 60;
    public const int GameCardActiveListener = 61;
    public const int GameCardActiveRemovedListener = 62;
    /// <summary>
    /// GameCardActiveListener at 61 precedes GameCardActiveRemovedListener at 62 because l sorts
    /// before r after the shared GameCardActive prefix.
    /// </summary>
    public const int GameCardAreaListener = 63;
    public const int GameCardsInPileListener = 64;
    public const int GameChannellingListener = 65;
    public const int GameCollectedGoldListener = 66;
    public const int GameCollectedKeysListener = 67;
    public const int GameDefenseValueListener = 68;
    public const int GameDefenseValueModifierListener = 69;
    public const int GameDestroyedListener = 70;
    public const int GameDungeonRunStatsListener = 71;
    public const int GameEnemiesDefeatedListener = 72;
    public const int GameFinalAttackValueListener = 73;
    public const int GameFinalDefenseValueListener = 74;
    public const int GameFinalSpellTargetListener = 75;
    public const int GameHealthListener = 76;
    public const int GameQuestStateListener = 77;
    public const int GameRoomStatsListener = 78;
    public const int GameTeleportCounterListener = 79;
    public const int GameTurnListener = 80;
    public const int GlobalBuffs = 81;
    public const int Health = 82;
    public const int Hero = 83;
    public const int HeroDied = 84;
    public const int HeroRoomState = 85;
    /// <summary>
    /// ID falls between HeroRoomState and ImmunityToAuras because IDComponent compares as if
    /// lowercase, and d comes before m.
    /// </summary>
    public const int ID = 86;
    /// <summary>
    /// Indices 87 through 98 are the twelve ImmunityTo components. They are adjacent only because
    /// they share that prefix in the alphabetical order, so a new immunity would be inserted among
    /// them and shift every later index.
    /// </summary>
    public const int ImmunityToAuras = 87;
    public const int ImmunityToFalling = 88;
    public const int ImmunityToFire = 89;
    public const int ImmunityToHoly = 90;
    public const int ImmunityToLightning = 91;
    public const int ImmunityToPoison = 92;
    public const int ImmunityToPush = 93;
    public const int ImmunityToScrolls = 94;
    public const int ImmunityToSleep = 95;
    public const int ImmunityToSpells = 96;
    public const int ImmunityToTrinkets = 97;
    public const int ImmunityToWeaponAttacks = 98;
    public const int IngameTick = 99;
    public const int Inscription = 100;
    /// <summary>
    /// The digit 8 sorts before the letter V, so LineOfSight8DirectionVia takes 101 and
    /// LineOfSightVia 102.
    /// </summary>
    public const int LineOfSight8DirectionVia = 101;
    public const int LineOfSightVia = 102;
    public const int LootDrop = 103;
    public const int MapLocation = 104;
    public const int MovedThisTurn = 105;
    /// <summary>
    /// MoveToNextFloor at 106 follows MovedThisTurn at 105 because, once case is ignored, the
    /// letter after Move is d in one and t in the other.
    /// </summary>
    public const int MoveToNextFloor = 106;
    public const int NumBacktracks = 107;
    public const int OnMezzanine = 108;
    public const int OnSale = 109;
    public const int OriginRelevant = 110;
    public const int Poison = 111;
    /// <summary>
    /// Position takes 112 and PositionListener 113 because their type names differ at c against l.
    /// The same rule places each base component directly before its Listener, as with Rotation at
    /// 127, Scale at 132 and SoundTrigger at 136.
    /// </summary>
    public const int Position = 112;
    public const int PositionListener = 113;
    public const int PreviousBoardLocation = 114;
    public const int Projectile = 115;
    public const int ProjectileMovement = 116;
    public const int QuestDetails = 117;
    /// <summary>
    /// QuestDetails at 117, QuestID at 118 and QuestState at 119 follow the letters d, i and s
    /// after the shared Quest prefix, ignoring case.
    /// </summary>
    public const int QuestID = 118;
    public const int QuestState = 119;
    public const int QueuedUIAction = 120;
    public const int QuickTurn = 121;
    public const int ReachableVia = 122;
    /// <summary>
    /// RoomCleared takes 123 and Room 124, since RoomClearedComponent and RoomComponent first
    /// differ at l against o.
    /// </summary>
    public const int RoomCleared = 123;
    public const int Room = 124;
    public const int RoomPhase = 125;
    public const int RoomStats = 126;
    public const int Rotation = 127;
    public const int RotationListener = 128;
    public const int RunAccessibilityOptions = 129;
    public const int RunDifficulty = 130;
    public const int RunLost = 131;
    public const int Scale = 132;
    public const int ScaleListener = 133;
    public const int Sleeping = 134;
    public const int SoaringShieldReference = 135;
    public const int SoundTrigger = 136;
    public const int SoundTriggerListener = 137;
    /// <summary>
    /// SpellInteractable at 138 precedes SpentMoney at 139 since l comes before n. SpentMoney
    /// precedes SpentWingedKey at 140 since m comes before w.
    /// </summary>
    public const int SpellInteractable = 138;
    public const int SpentMoney = 139;
    public const int SpentWingedKey = 140;
    public const int Stealth = 141;
    public const int StickyOffset = 142;
    public const int TalkToNPC = 143;
    public const int TalkToQuestGiver = 144;
    public const int TelegraphedMove = 145;
    public const int TeleportableLocation = 146;
    public const int TeleportCounter = 147;
    /// <summary>
    /// Temporary at 148 follows TeleportCounter at 147 because tele sorts before temp.
    /// </summary>
    public const int Temporary = 148;
    public const int TrinketCounter = 149;
    public const int Turn = 150;
    public const int UIActionQueue = 151;
    public const int UIActionQueueListener = 152;
    public const int UIMouseHovered = 153;
    /// <summary>
    /// UITouchPressed at 154 comes before UndosLeft at 155 because, with case ignored, the third
    /// letters are t against d after ui and un, and i sorts before n.
    /// </summary>
    public const int UITouchPressed = 154;
    /// <summary>
    /// UndosLeft is the last component, so 155 is the highest valid index into either array.
    /// </summary>
    public const int UndosLeft = 155;
    /// <summary>
    /// Equals the number of components, 156, which is the last index 155 plus one. Both arrays
    /// below hold exactly 156 entries, so every index from 0 up to but not including this value is
    /// valid and this value itself is not.
    /// </summary>
    public const int TotalComponents = 156;

    /// <summary>
    /// Each string repeats the constant name at the same position, so
    /// componentNames[GameComponentsLookup.Card] and componentNames[23] both give "Card". The
    /// strings carry no Component suffix, while the types in componentTypes do.
    /// </summary>
    public static readonly string[] componentNames = {
        "AcceptQuest",
        "ActionData",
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
        "FloorWon",
        "ForcedNextMezzanineNumber",
        "GameActionDataListener",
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
    /// Holds the class for each index in the same order as componentNames, so
    /// componentTypes[GameComponentsLookup.Card] is typeof(CardComponent). An entry moved in one
    /// array but not the other would pair an index with the wrong name or type from that point on.
    /// </summary>
    public static readonly System.Type[] componentTypes = {
        typeof(AcceptQuestComponent),
        typeof(ActionDataComponent),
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
        typeof(FloorWonComponent),
        typeof(ForcedNextMezzanineNumberComponent),
        typeof(GameActionDataListenerComponent),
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
