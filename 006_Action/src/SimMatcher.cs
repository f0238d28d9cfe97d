/// <summary>
/// Hands out one cached Entitas matcher over SimEntity for each component index in
/// SimComponentsLookup, plus thin AllOf and AnyOf helpers. Each property reads its own private
/// static field. On the first read it builds an all-of matcher over that single index, attaches the
/// lookup's component name table, stores the matcher and returns it, so every later read yields the
/// same object. The fields are static, so one matcher per component serves every caller for the
/// life of the process, and nothing in this class ever clears them. The helper methods forward
/// straight to Entitas.Matcher&lt;SimEntity&gt; and keep no state of their own.
/// </summary>
public sealed class SimMatcher {

    /// <summary>
    /// Each static field here backs the property with the same name minus the prefix. It stays null
    /// until that property is first read, and it is never reassigned afterwards, because every
    /// getter writes its field only when the field is still null.
    /// </summary>
    private static Entitas.IMatcher<SimEntity> _matcherAcceptQuest;
    private static Entitas.IMatcher<SimEntity> _matcherActionData;
    private static Entitas.IMatcher<SimEntity> _matcherActionExecutor;
    private static Entitas.IMatcher<SimEntity> _matcherActionInterceptorSource;
    private static Entitas.IMatcher<SimEntity> _matcherAffectedCards;
    private static Entitas.IMatcher<SimEntity> _matcherApproachable8Neighbor;
    private static Entitas.IMatcher<SimEntity> _matcherAttackedThisTurn;
    private static Entitas.IMatcher<SimEntity> _matcherAttackingWithWeapon;
    private static Entitas.IMatcher<SimEntity> _matcherAttackValue;
    private static Entitas.IMatcher<SimEntity> _matcherAttackValueModifier;
    private static Entitas.IMatcher<SimEntity> _matcherBacktrackPunishment;
    private static Entitas.IMatcher<SimEntity> _matcherBanishedCards;
    private static Entitas.IMatcher<SimEntity> _matcherBeenAttackedThisTurn;
    private static Entitas.IMatcher<SimEntity> _matcherBoardLocation;
    private static Entitas.IMatcher<SimEntity> _matcherBoardLocationEntity;
    private static Entitas.IMatcher<SimEntity> _matcherBoss;
    private static Entitas.IMatcher<SimEntity> _matcherBossImmunity;
    private static Entitas.IMatcher<SimEntity> _matcherBossPhase;
    private static Entitas.IMatcher<SimEntity> _matcherCardActive;
    private static Entitas.IMatcher<SimEntity> _matcherCardArea;
    private static Entitas.IMatcher<SimEntity> _matcherCard;
    private static Entitas.IMatcher<SimEntity> _matcherCardFlipped;
    private static Entitas.IMatcher<SimEntity> _matcherCardInPileIndex;
    private static Entitas.IMatcher<SimEntity> _matcherCardInteractable;
    private static Entitas.IMatcher<SimEntity> _matcherCardPile;
    private static Entitas.IMatcher<SimEntity> _matcherCardsInPile;
    private static Entitas.IMatcher<SimEntity> _matcherChannelling;
    private static Entitas.IMatcher<SimEntity> _matcherChooseRoom;
    private static Entitas.IMatcher<SimEntity> _matcherChosenRoom;
    private static Entitas.IMatcher<SimEntity> _matcherCollectedGold;
    private static Entitas.IMatcher<SimEntity> _matcherCollectedKeys;
    private static Entitas.IMatcher<SimEntity> _matcherDeckInventory;
    private static Entitas.IMatcher<SimEntity> _matcherDefenseValue;
    private static Entitas.IMatcher<SimEntity> _matcherDefenseValueModifier;
    private static Entitas.IMatcher<SimEntity> _matcherDepthCounter;
    private static Entitas.IMatcher<SimEntity> _matcherDestroyed;
    private static Entitas.IMatcher<SimEntity> _matcherDungeonRunDeck;
    private static Entitas.IMatcher<SimEntity> _matcherDungeonRunStats;
    private static Entitas.IMatcher<SimEntity> _matcherEnemiesDefeated;
    private static Entitas.IMatcher<SimEntity> _matcherEnemy;
    private static Entitas.IMatcher<SimEntity> _matcherEthereal;
    private static Entitas.IMatcher<SimEntity> _matcherFinalAttackValue;
    private static Entitas.IMatcher<SimEntity> _matcherFinalDefenseValue;
    private static Entitas.IMatcher<SimEntity> _matcherFinalSpellTarget;
    private static Entitas.IMatcher<SimEntity> _matcherFloor;
    private static Entitas.IMatcher<SimEntity> _matcherFloorSeed;
    private static Entitas.IMatcher<SimEntity> _matcherForcedNextMezzanineNumber;
    private static Entitas.IMatcher<SimEntity> _matcherGlobalBuffs;
    private static Entitas.IMatcher<SimEntity> _matcherHealth;
    private static Entitas.IMatcher<SimEntity> _matcherHero;
    private static Entitas.IMatcher<SimEntity> _matcherHeroRoomState;
    private static Entitas.IMatcher<SimEntity> _matcherID;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToAuras;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToFalling;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToFire;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToHoly;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToLightning;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToPoison;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToPush;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToScrolls;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToSleep;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToSpells;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToTrinkets;
    private static Entitas.IMatcher<SimEntity> _matcherImmunityToWeaponAttacks;
    private static Entitas.IMatcher<SimEntity> _matcherIngameTick;
    private static Entitas.IMatcher<SimEntity> _matcherInscription;
    private static Entitas.IMatcher<SimEntity> _matcherLineOfSight8DirectionVia;
    private static Entitas.IMatcher<SimEntity> _matcherLineOfSightVia;
    private static Entitas.IMatcher<SimEntity> _matcherLootDrop;
    private static Entitas.IMatcher<SimEntity> _matcherMapLocation;
    private static Entitas.IMatcher<SimEntity> _matcherMovedThisTurn;
    private static Entitas.IMatcher<SimEntity> _matcherNumBacktracks;
    private static Entitas.IMatcher<SimEntity> _matcherOnMezzanine;
    private static Entitas.IMatcher<SimEntity> _matcherOnSale;
    private static Entitas.IMatcher<SimEntity> _matcherOriginRelevant;
    private static Entitas.IMatcher<SimEntity> _matcherPoison;
    private static Entitas.IMatcher<SimEntity> _matcherPreviousBoardLocation;
    private static Entitas.IMatcher<SimEntity> _matcherQuestDetails;
    private static Entitas.IMatcher<SimEntity> _matcherQuestID;
    private static Entitas.IMatcher<SimEntity> _matcherQuestState;
    private static Entitas.IMatcher<SimEntity> _matcherQuickTurn;
    private static Entitas.IMatcher<SimEntity> _matcherReachableVia;
    private static Entitas.IMatcher<SimEntity> _matcherRoomCleared;
    private static Entitas.IMatcher<SimEntity> _matcherRoom;
    private static Entitas.IMatcher<SimEntity> _matcherRoomStats;
    private static Entitas.IMatcher<SimEntity> _matcherRunAccessibilityOptions;
    private static Entitas.IMatcher<SimEntity> _matcherRunDifficulty;
    /// <summary>
    /// The listener-named fields follow the same pattern. This class builds their matchers exactly
    /// as it does any other component's, each from its own SimComponentsLookup member.
    /// </summary>
    private static Entitas.IMatcher<SimEntity> _matcherSimActionDataListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimAnyRoomClearedListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimAttackValueListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimAttackValueModifierListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimBoardLocationListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCardActiveListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCardActiveRemovedListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCardAreaListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCardsInPileListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimChannellingListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCollectedGoldListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimCollectedKeysListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimDefenseValueListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimDefenseValueModifierListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimDestroyedListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimDungeonRunStatsListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimEnemiesDefeatedListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimFinalAttackValueListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimFinalDefenseValueListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimFinalSpellTargetListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimHealthListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimQuestStateListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimRoomStatsListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimTeleportCounterListener;
    private static Entitas.IMatcher<SimEntity> _matcherSimTurnListener;
    private static Entitas.IMatcher<SimEntity> _matcherSleeping;
    private static Entitas.IMatcher<SimEntity> _matcherSoaringShieldReference;
    private static Entitas.IMatcher<SimEntity> _matcherSpellInteractable;
    private static Entitas.IMatcher<SimEntity> _matcherSpentMoney;
    private static Entitas.IMatcher<SimEntity> _matcherSpentWingedKey;
    private static Entitas.IMatcher<SimEntity> _matcherStealth;
    private static Entitas.IMatcher<SimEntity> _matcherStickyOffset;
    private static Entitas.IMatcher<SimEntity> _matcherTalkToNPC;
    private static Entitas.IMatcher<SimEntity> _matcherTalkToQuestGiver;
    private static Entitas.IMatcher<SimEntity> _matcherTelegraphedMove;
    private static Entitas.IMatcher<SimEntity> _matcherTeleportableLocation;
    private static Entitas.IMatcher<SimEntity> _matcherTeleportCounter;
    private static Entitas.IMatcher<SimEntity> _matcherTemporary;
    private static Entitas.IMatcher<SimEntity> _matcherTrinketCounter;
    private static Entitas.IMatcher<SimEntity> _matcherTurn;
    /// <summary>
    /// This is the last cache field. Each getter reads and writes only its own field, so adding a
    /// component here takes both a new field and a new getter.
    /// </summary>
    private static Entitas.IMatcher<SimEntity> _matcherUndosLeft;

    /// <summary>
    /// This is the first property in the shape all the others repeat: check the cache, build on a
    /// miss, label the matcher, store it and return it.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> AcceptQuest {
        get {
            // Static fields start null, so the first read of AcceptQuest from anywhere takes this
            // branch, and every later read skips it.
            if (_matcherAcceptQuest == null) {
                // Entitas AllOf returns an interface type. The cast to the concrete
                // Matcher<SimEntity> is what lets the next line set componentNames; if AllOf
                // returned any other implementation, the cast would throw InvalidCastException.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AcceptQuest);
                // componentNames gives the matcher the lookup's name table, so its text form can
                // show component names instead of bare indices.
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The cache is written only after the names are set, so a matcher read back from
                // _matcherAcceptQuest already carries them.
                _matcherAcceptQuest = matcher;
            }

            // Returns the cached instance, so two reads of AcceptQuest give reference-equal
            // matchers.
            return _matcherAcceptQuest;
        }
    }

    /// <summary>
    /// Matches any SimEntity that has the ActionData component, whatever else it holds. An entity
    /// with ActionData and Card matches; one with only Card does not.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ActionData {
        get {
            if (_matcherActionData == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ActionData);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherActionData = matcher;
            }

            return _matcherActionData;
        }
    }

    public static Entitas.IMatcher<SimEntity> ActionExecutor {
        get {
            if (_matcherActionExecutor == null) {
                // AllOf receives a single index here, so this matcher requires the ActionExecutor
                // component and places no condition on any other component.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ActionExecutor);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherActionExecutor = matcher;
            }

            return _matcherActionExecutor;
        }
    }

    public static Entitas.IMatcher<SimEntity> ActionInterceptorSource {
        get {
            if (_matcherActionInterceptorSource == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ActionInterceptorSource);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherActionInterceptorSource = matcher;
            }

            // Every read after the first returns this same stored object, so a caller may keep it
            // in a variable or read the property again and get the same result.
            return _matcherActionInterceptorSource;
        }
    }

    public static Entitas.IMatcher<SimEntity> AffectedCards {
        get {
            // Null here means AffectedCards has never been read. The branch runs once and fills
            // _matcherAffectedCards for all later reads.
            if (_matcherAffectedCards == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AffectedCards);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherAffectedCards = matcher;
            }

            return _matcherAffectedCards;
        }
    }

    public static Entitas.IMatcher<SimEntity> Approachable8Neighbor {
        get {
            if (_matcherApproachable8Neighbor == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Approachable8Neighbor);
                // The full lookup name table is attached rather than a single name. Every matcher
                // built in this class gets that same table.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherApproachable8Neighbor = matcher;
            }

            return _matcherApproachable8Neighbor;
        }
    }

    /// <summary>
    /// An entity holding AttackedThisTurn and Enemy matches this matcher and the Enemy matcher.
    /// SimMatcher.AllOf(AttackedThisTurn, Enemy) accepts it too, while an entity with Enemy alone
    /// fails this one.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> AttackedThisTurn {
        get {
            if (_matcherAttackedThisTurn == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AttackedThisTurn);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherAttackedThisTurn = matcher;
            }

            return _matcherAttackedThisTurn;
        }
    }

    public static Entitas.IMatcher<SimEntity> AttackingWithWeapon {
        get {
            if (_matcherAttackingWithWeapon == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AttackingWithWeapon);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // Storing into a static field makes this matcher shared by every caller in the
                // process, not kept per context or per entity.
                _matcherAttackingWithWeapon = matcher;
            }

            return _matcherAttackingWithWeapon;
        }
    }

    /// <summary>
    /// Selects entities by the AttackValue component only. FinalAttackValue and AttackValueModifier
    /// have their own properties and are not implied by this one.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> AttackValue {
        get {
            if (_matcherAttackValue == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AttackValue);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherAttackValue = matcher;
            }

            return _matcherAttackValue;
        }
    }

    public static Entitas.IMatcher<SimEntity> AttackValueModifier {
        get {
            if (_matcherAttackValueModifier == null) {
                // The local variable holds the concrete Matcher type only long enough to attach
                // the names; callers receive it as IMatcher<SimEntity>.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.AttackValueModifier);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherAttackValueModifier = matcher;
            }

            return _matcherAttackValueModifier;
        }
    }

    public static Entitas.IMatcher<SimEntity> BacktrackPunishment {
        get {
            // A caller reading BacktrackPunishment never gets null, because this branch fills the
            // field before the return below runs.
            if (_matcherBacktrackPunishment == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BacktrackPunishment);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBacktrackPunishment = matcher;
            }

            return _matcherBacktrackPunishment;
        }
    }

    /// <summary>
    /// Entities with BanishedCards match whether or not they also hold Card, CardPile or any other
    /// component. To narrow the selection, combine this matcher with others through
    /// SimMatcher.AllOf.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> BanishedCards {
        get {
            if (_matcherBanishedCards == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BanishedCards);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBanishedCards = matcher;
            }

            return _matcherBanishedCards;
        }
    }

    public static Entitas.IMatcher<SimEntity> BeenAttackedThisTurn {
        get {
            if (_matcherBeenAttackedThisTurn == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BeenAttackedThisTurn);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBeenAttackedThisTurn = matcher;
            }

            // The declared return type is IMatcher, so this property offers callers no AnyOf or
            // NoneOf chaining. Build combinations with the static helpers at the end of the class.
            return _matcherBeenAttackedThisTurn;
        }
    }

    public static Entitas.IMatcher<SimEntity> BoardLocation {
        get {
            if (_matcherBoardLocation == null) {
                // Only SimComponentsLookup.BoardLocation is required here. PreviousBoardLocation
                // and BoardLocationEntity are read from other lookup members and cached in their
                // own fields.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BoardLocation);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBoardLocation = matcher;
            }

            return _matcherBoardLocation;
        }
    }

    public static Entitas.IMatcher<SimEntity> BoardLocationEntity {
        get {
            // This test runs on every read. Once the field is set it is never nulled here, so
            // after the first read this check is the only extra cost.
            if (_matcherBoardLocationEntity == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BoardLocationEntity);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBoardLocationEntity = matcher;
            }

            return _matcherBoardLocationEntity;
        }
    }

    /// <summary>
    /// An entity with Boss and BossPhase matches Boss, BossPhase and AllOf(Boss, BossPhase). An
    /// entity with only BossPhase matches just the BossPhase matcher.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Boss {
        get {
            if (_matcherBoss == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Boss);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBoss = matcher;
            }

            return _matcherBoss;
        }
    }

    public static Entitas.IMatcher<SimEntity> BossImmunity {
        get {
            if (_matcherBossImmunity == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BossImmunity);
                // The names come from the same SimComponentsLookup class as the index, which keeps
                // the label in step with the index it describes.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherBossImmunity = matcher;
            }

            return _matcherBossImmunity;
        }
    }

    public static Entitas.IMatcher<SimEntity> BossPhase {
        get {
            if (_matcherBossPhase == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.BossPhase);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The field keeps the matcher under the IMatcher interface. The concrete type is
                // needed only for the labelling step just above.
                _matcherBossPhase = matcher;
            }

            return _matcherBossPhase;
        }
    }

    /// <summary>
    /// Matching checks whether an entity currently has CardActive, so an entity stops matching once
    /// the component is removed and matches again if it is added back.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> CardActive {
        get {
            if (_matcherCardActive == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardActive);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardActive = matcher;
            }

            return _matcherCardActive;
        }
    }

    public static Entitas.IMatcher<SimEntity> CardArea {
        get {
            // The first use of CardArea takes this branch. Its result goes into _matcherCardArea,
            // the only field this getter writes.
            if (_matcherCardArea == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardArea);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardArea = matcher;
            }

            return _matcherCardArea;
        }
    }

    /// <summary>
    /// The order of the properties has no effect, since each getter touches only its own field;
    /// reading Card first or CardArea first builds the same two matchers.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Card {
        get {
            if (_matcherCard == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Card);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCard = matcher;
            }

            return _matcherCard;
        }
    }

    public static Entitas.IMatcher<SimEntity> CardFlipped {
        get {
            if (_matcherCardFlipped == null) {
                // The cast gives no new behaviour to the matcher; it only exposes the
                // componentNames member that the next line assigns.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardFlipped);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardFlipped = matcher;
            }

            return _matcherCardFlipped;
        }
    }

    /// <summary>
    /// An entity with CardInPileIndex and Card passes. SimMatcher.AnyOf(CardInPileIndex,
    /// CardsInPile) would also accept an entity holding only CardsInPile.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> CardInPileIndex {
        get {
            if (_matcherCardInPileIndex == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardInPileIndex);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardInPileIndex = matcher;
            }

            return _matcherCardInPileIndex;
        }
    }

    public static Entitas.IMatcher<SimEntity> CardInteractable {
        get {
            if (_matcherCardInteractable == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardInteractable);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardInteractable = matcher;
            }

            // Returning the stored object means repeated reads of CardInteractable do not allocate
            // new matchers.
            return _matcherCardInteractable;
        }
    }

    public static Entitas.IMatcher<SimEntity> CardPile {
        get {
            // Until CardPile is first read, this field stays null and no matcher for it exists.
            if (_matcherCardPile == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardPile);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardPile = matcher;
            }

            return _matcherCardPile;
        }
    }

    /// <summary>
    /// CardsInPile and CardPile are different lookup members with different caches, so reading one
    /// never builds the other.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> CardsInPile {
        get {
            if (_matcherCardsInPile == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CardsInPile);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCardsInPile = matcher;
            }

            return _matcherCardsInPile;
        }
    }

    public static Entitas.IMatcher<SimEntity> Channelling {
        get {
            if (_matcherChannelling == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Channelling);
                // The matcher is labelled with the name table before it is cached, so the
                // Channelling matcher is never stored without names.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherChannelling = matcher;
            }

            return _matcherChannelling;
        }
    }

    /// <summary>
    /// An entity with ChooseRoom but not ChosenRoom matches this matcher and fails the ChosenRoom
    /// one. AllOf(ChooseRoom, ChosenRoom) needs both components.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ChooseRoom {
        get {
            if (_matcherChooseRoom == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ChooseRoom);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherChooseRoom = matcher;
            }

            return _matcherChooseRoom;
        }
    }

    public static Entitas.IMatcher<SimEntity> ChosenRoom {
        get {
            if (_matcherChosenRoom == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ChosenRoom);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // After this assignment the branch above is skipped for every later read of
                // ChosenRoom.
                _matcherChosenRoom = matcher;
            }

            return _matcherChosenRoom;
        }
    }

    /// <summary>
    /// This tests for the CollectedGold component, not for any amount stored in it. An entity whose
    /// CollectedGold holds zero still matches, because matchers look only at which components are
    /// present.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> CollectedGold {
        get {
            if (_matcherCollectedGold == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CollectedGold);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCollectedGold = matcher;
            }

            return _matcherCollectedGold;
        }
    }

    public static Entitas.IMatcher<SimEntity> CollectedKeys {
        get {
            // Null marks a matcher not yet built. Once this branch runs, _matcherCollectedKeys
            // holds the one CollectedKeys matcher for good.
            if (_matcherCollectedKeys == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.CollectedKeys);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherCollectedKeys = matcher;
            }

            return _matcherCollectedKeys;
        }
    }

    public static Entitas.IMatcher<SimEntity> DeckInventory {
        get {
            if (_matcherDeckInventory == null) {
                // Only one index is passed in, so the resulting matcher's index list holds just
                // SimComponentsLookup.DeckInventory.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DeckInventory);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDeckInventory = matcher;
            }

            return _matcherDeckInventory;
        }
    }

    /// <summary>
    /// Tests for DefenseValue only. FinalDefenseValue and DefenseValueModifier come from other
    /// lookup members, so an entity holding only FinalDefenseValue fails here.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> DefenseValue {
        get {
            if (_matcherDefenseValue == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DefenseValue);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDefenseValue = matcher;
            }

            return _matcherDefenseValue;
        }
    }

    public static Entitas.IMatcher<SimEntity> DefenseValueModifier {
        get {
            if (_matcherDefenseValueModifier == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DefenseValueModifier);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDefenseValueModifier = matcher;
            }

            // The same DefenseValueModifier matcher is handed to every caller, whichever context
            // they query with it.
            return _matcherDefenseValueModifier;
        }
    }

    public static Entitas.IMatcher<SimEntity> DepthCounter {
        get {
            // The first read of DepthCounter builds and caches the matcher here; later reads fall
            // straight through to the return.
            if (_matcherDepthCounter == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DepthCounter);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDepthCounter = matcher;
            }

            return _matcherDepthCounter;
        }
    }

    /// <summary>
    /// Destroyed is tested like any other component, by presence alone. This class gives entities
    /// carrying it no special handling.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Destroyed {
        get {
            if (_matcherDestroyed == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Destroyed);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDestroyed = matcher;
            }

            return _matcherDestroyed;
        }
    }

    public static Entitas.IMatcher<SimEntity> DungeonRunDeck {
        get {
            if (_matcherDungeonRunDeck == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DungeonRunDeck);
                // Attaching the name table changes how the DungeonRunDeck matcher describes
                // itself, not which entities it accepts.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDungeonRunDeck = matcher;
            }

            return _matcherDungeonRunDeck;
        }
    }

    /// <summary>
    /// An entity holding DungeonRunStats and SimDungeonRunStatsListener matches both matchers.
    /// AllOf(DungeonRunStats, SimDungeonRunStatsListener) selects only entities that carry the
    /// pair.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> DungeonRunStats {
        get {
            if (_matcherDungeonRunStats == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.DungeonRunStats);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherDungeonRunStats = matcher;
            }

            return _matcherDungeonRunStats;
        }
    }

    public static Entitas.IMatcher<SimEntity> EnemiesDefeated {
        get {
            if (_matcherEnemiesDefeated == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.EnemiesDefeated);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The cache now owns the matcher. The local variable goes out of scope, and only
                // the static field keeps the EnemiesDefeated matcher.
                _matcherEnemiesDefeated = matcher;
            }

            return _matcherEnemiesDefeated;
        }
    }

    /// <summary>
    /// Presence of Enemy is the only test. Use AllOf(Enemy, Health) to require both components, or
    /// AnyOf(Enemy, Boss) to accept an entity that has either.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Enemy {
        get {
            if (_matcherEnemy == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Enemy);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherEnemy = matcher;
            }

            return _matcherEnemy;
        }
    }

    public static Entitas.IMatcher<SimEntity> Ethereal {
        get {
            // The Ethereal matcher does not exist until this branch first runs.
            if (_matcherEthereal == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Ethereal);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherEthereal = matcher;
            }

            return _matcherEthereal;
        }
    }

    public static Entitas.IMatcher<SimEntity> FinalAttackValue {
        get {
            if (_matcherFinalAttackValue == null) {
                // This matcher is built from SimComponentsLookup.FinalAttackValue alone, so it is
                // independent of the AttackValue matcher even when both components sit on the same
                // entity.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.FinalAttackValue);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherFinalAttackValue = matcher;
            }

            return _matcherFinalAttackValue;
        }
    }

    public static Entitas.IMatcher<SimEntity> FinalDefenseValue {
        get {
            if (_matcherFinalDefenseValue == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.FinalDefenseValue);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherFinalDefenseValue = matcher;
            }

            // Later reads of FinalDefenseValue return this stored matcher without rebuilding it.
            return _matcherFinalDefenseValue;
        }
    }

    /// <summary>
    /// An entity with FinalSpellTarget and SpellInteractable matches both single matchers.
    /// SimMatcher.AnyOf(FinalSpellTarget, SpellInteractable) would also take an entity with just
    /// one of them.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> FinalSpellTarget {
        get {
            if (_matcherFinalSpellTarget == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.FinalSpellTarget);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherFinalSpellTarget = matcher;
            }

            return _matcherFinalSpellTarget;
        }
    }

    public static Entitas.IMatcher<SimEntity> Floor {
        get {
            if (_matcherFloor == null) {
                // Every matcher in this class uses the same name table, so the Floor matcher names
                // indices the same way as all the others.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Floor);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherFloor = matcher;
            }

            return _matcherFloor;
        }
    }

    /// <summary>
    /// Only the presence of FloorSeed is tested. The seed's value plays no part in matching, so
    /// entities with different seeds all match.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> FloorSeed {
        get {
            if (_matcherFloorSeed == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.FloorSeed);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherFloorSeed = matcher;
            }

            return _matcherFloorSeed;
        }
    }

    public static Entitas.IMatcher<SimEntity> ForcedNextMezzanineNumber {
        get {
            if (_matcherForcedNextMezzanineNumber == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ForcedNextMezzanineNumber);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The assignment happens once. Afterwards _matcherForcedNextMezzanineNumber is
                // non-null and the getter only returns it.
                _matcherForcedNextMezzanineNumber = matcher;
            }

            return _matcherForcedNextMezzanineNumber;
        }
    }

    /// <summary>
    /// Matches entities holding GlobalBuffs, with no regard to what the component contains or to
    /// any other component on the entity.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> GlobalBuffs {
        get {
            if (_matcherGlobalBuffs == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.GlobalBuffs);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherGlobalBuffs = matcher;
            }

            return _matcherGlobalBuffs;
        }
    }

    /// <summary>
    /// An entity whose Health component holds zero still has the component and still matches,
    /// because matching never reads component values.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Health {
        get {
            if (_matcherHealth == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Health);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherHealth = matcher;
            }

            return _matcherHealth;
        }
    }

    /// <summary>
    /// An entity with Hero and Health matches this matcher, the Health matcher and AllOf(Hero,
    /// Health). An entity with Health only is rejected here.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Hero {
        get {
            if (_matcherHero == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Hero);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherHero = matcher;
            }

            return _matcherHero;
        }
    }

    public static Entitas.IMatcher<SimEntity> HeroRoomState {
        get {
            if (_matcherHeroRoomState == null) {
                // The cast must succeed for the names to be attached. It would throw before
                // anything is cached, leaving _matcherHeroRoomState null.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.HeroRoomState);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherHeroRoomState = matcher;
            }

            return _matcherHeroRoomState;
        }
    }

    /// <summary>
    /// Tests for the ID component only. It cannot pick out an entity by a particular ID value,
    /// because matchers test which components are present, not what they hold.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ID {
        get {
            if (_matcherID == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ID);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherID = matcher;
            }

            return _matcherID;
        }
    }

    /// <summary>
    /// Each ImmunityTo property below tests one component. An entity with ImmunityToFire and
    /// ImmunityToPoison matches those two matchers and none of the other immunity matchers unless
    /// it holds those components too.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ImmunityToAuras {
        get {
            if (_matcherImmunityToAuras == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToAuras);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToAuras = matcher;
            }

            return _matcherImmunityToAuras;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToFalling {
        get {
            // The ImmunityToFalling matcher is built here on the first read only.
            if (_matcherImmunityToFalling == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToFalling);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToFalling = matcher;
            }

            return _matcherImmunityToFalling;
        }
    }

    /// <summary>
    /// SimMatcher.AnyOf(ImmunityToFire, ImmunityToLightning) accepts an entity that has either
    /// immunity; SimMatcher.AllOf over the same pair needs both.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ImmunityToFire {
        get {
            if (_matcherImmunityToFire == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToFire);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToFire = matcher;
            }

            return _matcherImmunityToFire;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToHoly {
        get {
            if (_matcherImmunityToHoly == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToHoly);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // Caching ImmunityToHoly makes later reads return this object rather than build a
                // new one.
                _matcherImmunityToHoly = matcher;
            }

            return _matcherImmunityToHoly;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToLightning {
        get {
            if (_matcherImmunityToLightning == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToLightning);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToLightning = matcher;
            }

            // Every caller of ImmunityToLightning receives this one stored matcher.
            return _matcherImmunityToLightning;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToPoison {
        get {
            if (_matcherImmunityToPoison == null) {
                // Built over the single ImmunityToPoison index, so Poison on the same entity has
                // no bearing on this matcher.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToPoison);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToPoison = matcher;
            }

            return _matcherImmunityToPoison;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToPush {
        get {
            if (_matcherImmunityToPush == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToPush);
                // The name table is attached to the ImmunityToPush matcher before it is stored, as
                // with every other property.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToPush = matcher;
            }

            return _matcherImmunityToPush;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToScrolls {
        get {
            // If ImmunityToScrolls has not been read yet, this is where its matcher is created.
            if (_matcherImmunityToScrolls == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToScrolls);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToScrolls = matcher;
            }

            return _matcherImmunityToScrolls;
        }
    }

    /// <summary>
    /// ImmunityToSleep and Sleeping are different lookup members. An entity with both components
    /// matches each of the two matchers on its own.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ImmunityToSleep {
        get {
            if (_matcherImmunityToSleep == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToSleep);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToSleep = matcher;
            }

            return _matcherImmunityToSleep;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToSpells {
        get {
            if (_matcherImmunityToSpells == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToSpells);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToSpells = matcher;
            }

            // Returns the ImmunityToSpells matcher stored on the first read.
            return _matcherImmunityToSpells;
        }
    }

    public static Entitas.IMatcher<SimEntity> ImmunityToTrinkets {
        get {
            if (_matcherImmunityToTrinkets == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToTrinkets);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The ImmunityToTrinkets matcher is fixed from here on; this class never replaces
                // it.
                _matcherImmunityToTrinkets = matcher;
            }

            return _matcherImmunityToTrinkets;
        }
    }

    /// <summary>
    /// Like the other immunity matchers, this one looks only for ImmunityToWeaponAttacks, not for
    /// AttackingWithWeapon.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ImmunityToWeaponAttacks {
        get {
            if (_matcherImmunityToWeaponAttacks == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ImmunityToWeaponAttacks);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherImmunityToWeaponAttacks = matcher;
            }

            return _matcherImmunityToWeaponAttacks;
        }
    }

    public static Entitas.IMatcher<SimEntity> IngameTick {
        get {
            // The IngameTick matcher is created lazily here, on first demand rather than when the
            // class loads.
            if (_matcherIngameTick == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.IngameTick);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherIngameTick = matcher;
            }

            return _matcherIngameTick;
        }
    }

    public static Entitas.IMatcher<SimEntity> Inscription {
        get {
            if (_matcherInscription == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Inscription);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // Once _matcherInscription is set, the null test above no longer passes for
                // Inscription.
                _matcherInscription = matcher;
            }

            return _matcherInscription;
        }
    }

    public static Entitas.IMatcher<SimEntity> LineOfSight8DirectionVia {
        get {
            if (_matcherLineOfSight8DirectionVia == null) {
                // Only LineOfSight8DirectionVia is required, so an entity with only LineOfSightVia
                // fails here.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.LineOfSight8DirectionVia);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherLineOfSight8DirectionVia = matcher;
            }

            return _matcherLineOfSight8DirectionVia;
        }
    }

    public static Entitas.IMatcher<SimEntity> LineOfSightVia {
        get {
            if (_matcherLineOfSightVia == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.LineOfSightVia);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherLineOfSightVia = matcher;
            }

            // Returns the stored LineOfSightVia matcher, which is built from a different lookup
            // member than the 8-direction one.
            return _matcherLineOfSightVia;
        }
    }

    /// <summary>
    /// Accepts entities that carry LootDrop, whatever other components they hold.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> LootDrop {
        get {
            if (_matcherLootDrop == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.LootDrop);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherLootDrop = matcher;
            }

            return _matcherLootDrop;
        }
    }

    public static Entitas.IMatcher<SimEntity> MapLocation {
        get {
            if (_matcherMapLocation == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.MapLocation);
                // The MapLocation matcher carries the full name table, exactly like the
                // BoardLocation matcher does.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherMapLocation = matcher;
            }

            return _matcherMapLocation;
        }
    }

    /// <summary>
    /// An entity holding MovedThisTurn and AttackedThisTurn matches both matchers.
    /// AllOf(MovedThisTurn, AttackedThisTurn) rejects an entity that has only moved.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> MovedThisTurn {
        get {
            if (_matcherMovedThisTurn == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.MovedThisTurn);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherMovedThisTurn = matcher;
            }

            return _matcherMovedThisTurn;
        }
    }

    public static Entitas.IMatcher<SimEntity> NumBacktracks {
        get {
            // NumBacktracks gets its matcher here on the first read. It shares nothing with the
            // BacktrackPunishment matcher beyond the name table.
            if (_matcherNumBacktracks == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.NumBacktracks);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherNumBacktracks = matcher;
            }

            return _matcherNumBacktracks;
        }
    }

    /// <summary>
    /// OnMezzanine is tested by presence alone, and separately from ForcedNextMezzanineNumber.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> OnMezzanine {
        get {
            if (_matcherOnMezzanine == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.OnMezzanine);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherOnMezzanine = matcher;
            }

            return _matcherOnMezzanine;
        }
    }

    public static Entitas.IMatcher<SimEntity> OnSale {
        get {
            if (_matcherOnSale == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.OnSale);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The OnSale matcher is cached at this point, and every later read reuses it.
                _matcherOnSale = matcher;
            }

            return _matcherOnSale;
        }
    }

    public static Entitas.IMatcher<SimEntity> OriginRelevant {
        get {
            if (_matcherOriginRelevant == null) {
                // The single index passed in comes from SimComponentsLookup.OriginRelevant, and
                // that index is the whole condition.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.OriginRelevant);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherOriginRelevant = matcher;
            }

            return _matcherOriginRelevant;
        }
    }

    /// <summary>
    /// Poison and ImmunityToPoison are different lookup members. AllOf(Poison, ImmunityToPoison)
    /// selects entities that hold both components.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Poison {
        get {
            if (_matcherPoison == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Poison);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherPoison = matcher;
            }

            return _matcherPoison;
        }
    }

    public static Entitas.IMatcher<SimEntity> PreviousBoardLocation {
        get {
            if (_matcherPreviousBoardLocation == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.PreviousBoardLocation);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherPreviousBoardLocation = matcher;
            }

            // Returns the PreviousBoardLocation matcher, separate from the BoardLocation one and
            // cached in its own field.
            return _matcherPreviousBoardLocation;
        }
    }

    /// <summary>
    /// QuestDetails, QuestID and QuestState each get their own matcher. An entity needs all three
    /// components to pass AllOf over the three.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> QuestDetails {
        get {
            if (_matcherQuestDetails == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.QuestDetails);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherQuestDetails = matcher;
            }

            return _matcherQuestDetails;
        }
    }

    public static Entitas.IMatcher<SimEntity> QuestID {
        get {
            // Null until QuestID is first read, then filled for good.
            if (_matcherQuestID == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.QuestID);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherQuestID = matcher;
            }

            return _matcherQuestID;
        }
    }

    public static Entitas.IMatcher<SimEntity> QuestState {
        get {
            if (_matcherQuestState == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.QuestState);
                // The name table is set on the QuestState matcher before it reaches the cache.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherQuestState = matcher;
            }

            return _matcherQuestState;
        }
    }

    public static Entitas.IMatcher<SimEntity> QuickTurn {
        get {
            if (_matcherQuickTurn == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.QuickTurn);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // Assigning here ends the lazy build of the QuickTurn matcher.
                _matcherQuickTurn = matcher;
            }

            return _matcherQuickTurn;
        }
    }

    /// <summary>
    /// Accepts entities carrying ReachableVia. Whatever the component holds plays no part in the
    /// match.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> ReachableVia {
        get {
            if (_matcherReachableVia == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.ReachableVia);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherReachableVia = matcher;
            }

            return _matcherReachableVia;
        }
    }

    public static Entitas.IMatcher<SimEntity> RoomCleared {
        get {
            if (_matcherRoomCleared == null) {
                // RoomCleared is the only index in this matcher, so Room need not be present for
                // an entity to match.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.RoomCleared);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherRoomCleared = matcher;
            }

            return _matcherRoomCleared;
        }
    }

    /// <summary>
    /// Room is read from its own lookup member. RoomCleared and RoomStats on the same entity do not
    /// affect whether Room matches.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Room {
        get {
            if (_matcherRoom == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Room);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherRoom = matcher;
            }

            return _matcherRoom;
        }
    }

    public static Entitas.IMatcher<SimEntity> RoomStats {
        get {
            if (_matcherRoomStats == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.RoomStats);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherRoomStats = matcher;
            }

            // Hands back the RoomStats matcher built on the first read.
            return _matcherRoomStats;
        }
    }

    public static Entitas.IMatcher<SimEntity> RunAccessibilityOptions {
        get {
            // The first read of RunAccessibilityOptions creates its matcher here.
            if (_matcherRunAccessibilityOptions == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.RunAccessibilityOptions);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherRunAccessibilityOptions = matcher;
            }

            return _matcherRunAccessibilityOptions;
        }
    }

    /// <summary>
    /// Tests for RunDifficulty presence only. The difficulty value it holds is never examined by
    /// the matcher.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> RunDifficulty {
        get {
            if (_matcherRunDifficulty == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.RunDifficulty);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherRunDifficulty = matcher;
            }

            return _matcherRunDifficulty;
        }
    }

    /// <summary>
    /// The listener-named properties from here through SimTurnListener use the same getter shape.
    /// Each reads a different lookup member from the component it is named after.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimActionDataListener {
        get {
            if (_matcherSimActionDataListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimActionDataListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimActionDataListener = matcher;
            }

            return _matcherSimActionDataListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimAnyRoomClearedListener {
        get {
            // Null only before the first read of SimAnyRoomClearedListener. The matcher built then
            // is the one every caller shares.
            if (_matcherSimAnyRoomClearedListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimAnyRoomClearedListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimAnyRoomClearedListener = matcher;
            }

            return _matcherSimAnyRoomClearedListener;
        }
    }

    /// <summary>
    /// An entity carrying both AttackValue and SimAttackValueListener satisfies AllOf(AttackValue,
    /// SimAttackValueListener). An entity carrying only AttackValue satisfies the AttackValue
    /// matcher but not that pair.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimAttackValueListener {
        get {
            if (_matcherSimAttackValueListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimAttackValueListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimAttackValueListener = matcher;
            }

            return _matcherSimAttackValueListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimAttackValueModifierListener {
        get {
            if (_matcherSimAttackValueModifierListener == null) {
                // The matcher is built from SimComponentsLookup.SimAttackValueModifierListener
                // alone, with no condition on AttackValueModifier.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimAttackValueModifierListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimAttackValueModifierListener = matcher;
            }

            return _matcherSimAttackValueModifierListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimBoardLocationListener {
        get {
            if (_matcherSimBoardLocationListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimBoardLocationListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // After this store, reads of SimBoardLocationListener only return the cached
                // matcher.
                _matcherSimBoardLocationListener = matcher;
            }

            return _matcherSimBoardLocationListener;
        }
    }

    /// <summary>
    /// SimCardActiveListener and SimCardActiveRemovedListener are separate lookup members with
    /// separate caches, so reading one leaves the other's field null.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimCardActiveListener {
        get {
            if (_matcherSimCardActiveListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCardActiveListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimCardActiveListener = matcher;
            }

            return _matcherSimCardActiveListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimCardActiveRemovedListener {
        get {
            if (_matcherSimCardActiveRemovedListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCardActiveRemovedListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimCardActiveRemovedListener = matcher;
            }

            // Returns the SimCardActiveRemovedListener matcher stored in its own field.
            return _matcherSimCardActiveRemovedListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimCardAreaListener {
        get {
            if (_matcherSimCardAreaListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCardAreaListener);
                // The SimCardAreaListener matcher is given the shared name table, like every
                // matcher here.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimCardAreaListener = matcher;
            }

            return _matcherSimCardAreaListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimCardsInPileListener {
        get {
            // The lazy build for SimCardsInPileListener starts only when this field is still null.
            if (_matcherSimCardsInPileListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCardsInPileListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimCardsInPileListener = matcher;
            }

            return _matcherSimCardsInPileListener;
        }
    }

    /// <summary>
    /// Accepts any entity holding SimChannellingListener, whether or not it also holds Channelling.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimChannellingListener {
        get {
            if (_matcherSimChannellingListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimChannellingListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimChannellingListener = matcher;
            }

            return _matcherSimChannellingListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimCollectedGoldListener {
        get {
            if (_matcherSimCollectedGoldListener == null) {
                // The cast here exposes componentNames on the SimCollectedGoldListener matcher
                // before it is cached.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCollectedGoldListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimCollectedGoldListener = matcher;
            }

            return _matcherSimCollectedGoldListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimCollectedKeysListener {
        get {
            if (_matcherSimCollectedKeysListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimCollectedKeysListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // The SimCollectedKeysListener matcher is kept for all later reads from this point
                // on.
                _matcherSimCollectedKeysListener = matcher;
            }

            return _matcherSimCollectedKeysListener;
        }
    }

    /// <summary>
    /// An entity with DefenseValue and SimDefenseValueListener passes AllOf over the two. Either
    /// component alone passes only its own matcher.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimDefenseValueListener {
        get {
            if (_matcherSimDefenseValueListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimDefenseValueListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimDefenseValueListener = matcher;
            }

            return _matcherSimDefenseValueListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimDefenseValueModifierListener {
        get {
            if (_matcherSimDefenseValueModifierListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimDefenseValueModifierListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimDefenseValueModifierListener = matcher;
            }

            // Later reads return this same SimDefenseValueModifierListener matcher.
            return _matcherSimDefenseValueModifierListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimDestroyedListener {
        get {
            // SimDestroyedListener gets its matcher built on its first read, here.
            if (_matcherSimDestroyedListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimDestroyedListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimDestroyedListener = matcher;
            }

            return _matcherSimDestroyedListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimDungeonRunStatsListener {
        get {
            if (_matcherSimDungeonRunStatsListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimDungeonRunStatsListener);
                // The label table attached here is the same one that the DungeonRunStats matcher
                // uses.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimDungeonRunStatsListener = matcher;
            }

            return _matcherSimDungeonRunStatsListener;
        }
    }

    /// <summary>
    /// Tests only for SimEnemiesDefeatedListener. EnemiesDefeated is read from a different lookup
    /// member.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimEnemiesDefeatedListener {
        get {
            if (_matcherSimEnemiesDefeatedListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimEnemiesDefeatedListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimEnemiesDefeatedListener = matcher;
            }

            return _matcherSimEnemiesDefeatedListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimFinalAttackValueListener {
        get {
            if (_matcherSimFinalAttackValueListener == null) {
                // A single index, SimComponentsLookup.SimFinalAttackValueListener, is the only
                // condition in this matcher.
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimFinalAttackValueListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimFinalAttackValueListener = matcher;
            }

            return _matcherSimFinalAttackValueListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimFinalDefenseValueListener {
        get {
            if (_matcherSimFinalDefenseValueListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimFinalDefenseValueListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                // Storing the SimFinalDefenseValueListener matcher means the null branch never
                // runs again for it.
                _matcherSimFinalDefenseValueListener = matcher;
            }

            return _matcherSimFinalDefenseValueListener;
        }
    }

    /// <summary>
    /// An entity holding FinalSpellTarget and SimFinalSpellTargetListener matches AllOf over the
    /// pair. An entity holding only the listener matches just this matcher.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimFinalSpellTargetListener {
        get {
            if (_matcherSimFinalSpellTargetListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimFinalSpellTargetListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimFinalSpellTargetListener = matcher;
            }

            return _matcherSimFinalSpellTargetListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimHealthListener {
        get {
            if (_matcherSimHealthListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimHealthListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimHealthListener = matcher;
            }

            // Returns the SimHealthListener matcher, which is the same instance on every read.
            return _matcherSimHealthListener;
        }
    }

    /// <summary>
    /// Presence of SimQuestStateListener is the only test. QuestState need not be on the entity for
    /// it to match.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimQuestStateListener {
        get {
            if (_matcherSimQuestStateListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimQuestStateListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimQuestStateListener = matcher;
            }

            return _matcherSimQuestStateListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimRoomStatsListener {
        get {
            // SimRoomStatsListener is null here until its first read builds it.
            if (_matcherSimRoomStatsListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimRoomStatsListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimRoomStatsListener = matcher;
            }

            return _matcherSimRoomStatsListener;
        }
    }

    public static Entitas.IMatcher<SimEntity> SimTeleportCounterListener {
        get {
            if (_matcherSimTeleportCounterListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimTeleportCounterListener);
                // The SimTeleportCounterListener matcher is labelled with the lookup names before
                // it is stored.
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimTeleportCounterListener = matcher;
            }

            return _matcherSimTeleportCounterListener;
        }
    }

    /// <summary>
    /// This is the last of the listener-named properties. Its matcher tests for SimTurnListener
    /// only, not for Turn.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SimTurnListener {
        get {
            if (_matcherSimTurnListener == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SimTurnListener);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSimTurnListener = matcher;
            }

            return _matcherSimTurnListener;
        }
    }

    /// <summary>
    /// Accepts entities holding Sleeping. Use AllOf(Sleeping, Enemy) to require that the entity
    /// also holds Enemy.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Sleeping {
        get {
            if (_matcherSleeping == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Sleeping);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSleeping = matcher;
            }

            return _matcherSleeping;
        }
    }

    /// <summary>
    /// Matches on the presence of SoaringShieldReference. Any entity reference the component may
    /// hold is not examined.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SoaringShieldReference {
        get {
            if (_matcherSoaringShieldReference == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SoaringShieldReference);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSoaringShieldReference = matcher;
            }

            return _matcherSoaringShieldReference;
        }
    }

    /// <summary>
    /// SpellInteractable is tested separately from CardInteractable; an entity may match either
    /// one, both or neither.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SpellInteractable {
        get {
            if (_matcherSpellInteractable == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SpellInteractable);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSpellInteractable = matcher;
            }

            return _matcherSpellInteractable;
        }
    }

    /// <summary>
    /// An entity whose SpentMoney holds zero still matches, because only the presence of the
    /// component counts.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SpentMoney {
        get {
            if (_matcherSpentMoney == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SpentMoney);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSpentMoney = matcher;
            }

            return _matcherSpentMoney;
        }
    }

    /// <summary>
    /// Accepts entities carrying SpentWingedKey, regardless of CollectedKeys.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> SpentWingedKey {
        get {
            if (_matcherSpentWingedKey == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.SpentWingedKey);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherSpentWingedKey = matcher;
            }

            return _matcherSpentWingedKey;
        }
    }

    /// <summary>
    /// AnyOf(Stealth, Ethereal) accepts an entity with either component. This matcher alone needs
    /// Stealth.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Stealth {
        get {
            if (_matcherStealth == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Stealth);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherStealth = matcher;
            }

            return _matcherStealth;
        }
    }

    /// <summary>
    /// Only the presence of StickyOffset is tested; the offset it holds does not affect the match.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> StickyOffset {
        get {
            if (_matcherStickyOffset == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.StickyOffset);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherStickyOffset = matcher;
            }

            return _matcherStickyOffset;
        }
    }

    /// <summary>
    /// TalkToNPC and TalkToQuestGiver are separate lookup members. An entity with only
    /// TalkToQuestGiver fails here.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TalkToNPC {
        get {
            if (_matcherTalkToNPC == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TalkToNPC);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTalkToNPC = matcher;
            }

            return _matcherTalkToNPC;
        }
    }

    /// <summary>
    /// Accepts entities carrying TalkToQuestGiver, with no regard to any quest component.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TalkToQuestGiver {
        get {
            if (_matcherTalkToQuestGiver == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TalkToQuestGiver);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTalkToQuestGiver = matcher;
            }

            return _matcherTalkToQuestGiver;
        }
    }

    /// <summary>
    /// Tests for TelegraphedMove alone. Combine it with Enemy through AllOf to require both
    /// components.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TelegraphedMove {
        get {
            if (_matcherTelegraphedMove == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TelegraphedMove);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTelegraphedMove = matcher;
            }

            return _matcherTelegraphedMove;
        }
    }

    /// <summary>
    /// TeleportableLocation and TeleportCounter are read from different lookup members and cached
    /// in different fields.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TeleportableLocation {
        get {
            if (_matcherTeleportableLocation == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TeleportableLocation);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTeleportableLocation = matcher;
            }

            return _matcherTeleportableLocation;
        }
    }

    /// <summary>
    /// An entity whose TeleportCounter holds zero still matches, since counts are never read during
    /// matching.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TeleportCounter {
        get {
            if (_matcherTeleportCounter == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TeleportCounter);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTeleportCounter = matcher;
            }

            return _matcherTeleportCounter;
        }
    }

    /// <summary>
    /// Entities holding Temporary match. This matcher does not remove or otherwise act on them; it
    /// only tests.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Temporary {
        get {
            if (_matcherTemporary == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Temporary);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTemporary = matcher;
            }

            return _matcherTemporary;
        }
    }

    /// <summary>
    /// Presence of TrinketCounter is the whole test, whatever count the component holds.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> TrinketCounter {
        get {
            if (_matcherTrinketCounter == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.TrinketCounter);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTrinketCounter = matcher;
            }

            return _matcherTrinketCounter;
        }
    }

    /// <summary>
    /// Turn is tested alone. SimTurnListener is a separate matcher with its own cache.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> Turn {
        get {
            if (_matcherTurn == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.Turn);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherTurn = matcher;
            }

            return _matcherTurn;
        }
    }

    /// <summary>
    /// This is the last cached property. An entity with UndosLeft holding zero still matches,
    /// because matching ignores component values.
    /// </summary>
    public static Entitas.IMatcher<SimEntity> UndosLeft {
        get {
            if (_matcherUndosLeft == null) {
                var matcher = (Entitas.Matcher<SimEntity>)Entitas.Matcher<SimEntity>.AllOf(SimComponentsLookup.UndosLeft);
                matcher.componentNames = SimComponentsLookup.componentNames;
                _matcherUndosLeft = matcher;
            }

            return _matcherUndosLeft;
        }
    }

    /// <summary>
    /// Builds a fresh all-of matcher from raw lookup indices on every call and caches nothing. An
    /// entity matches only if it has every listed component, so AllOf(SimComponentsLookup.Hero,
    /// SimComponentsLookup.Health) rejects an entity holding only Hero. Unlike the properties, this
    /// method attaches no componentNames table.
    /// </summary>
    public static Entitas.IAllOfMatcher<SimEntity> AllOf(params int[] indices) {
        return Entitas.Matcher<SimEntity>.AllOf(indices);
    }

    /// <summary>
    /// Merges the indices of the given matchers into one all-of matcher. Passing the
    /// single-component properties, as in AllOf(SimMatcher.Card, SimMatcher.CardActive), requires
    /// both components. The returned IAllOfMatcher can be narrowed further with its own AnyOf or
    /// NoneOf calls.
    /// </summary>
    public static Entitas.IAllOfMatcher<SimEntity> AllOf(params Entitas.IMatcher<SimEntity>[] matchers) {
        return Entitas.Matcher<SimEntity>.AllOf(matchers);
    }

    /// <summary>
    /// Builds a new any-of matcher from raw indices on each call. An entity matches if it holds at
    /// least one of them, so a list of the Enemy and Boss indices accepts an entity with only Boss.
    /// The result can be chained with NoneOf.
    /// </summary>
    public static Entitas.IAnyOfMatcher<SimEntity> AnyOf(params int[] indices) {
        return Entitas.Matcher<SimEntity>.AnyOf(indices);
    }

    /// <summary>
    /// The any-of counterpart that takes matchers: AnyOf(SimMatcher.Sleeping, SimMatcher.Stealth)
    /// accepts an entity holding either component and rejects one holding neither. Nothing is
    /// cached, so each call returns a new matcher.
    /// </summary>
    public static Entitas.IAnyOfMatcher<SimEntity> AnyOf(params Entitas.IMatcher<SimEntity>[] matchers) {
        return Entitas.Matcher<SimEntity>.AnyOf(matchers);
    }
}
