/// <summary>
/// Supplies the Entitas matchers that select GameEntity objects by which components they hold, so
/// that groups and systems can ask for entities by component. Each property reads its own static
/// field and returns the matcher stored there. On the first read it builds an all-of matcher over a
/// single index from GameComponentsLookup, attaches the component name table, stores the matcher
/// and returns it; later reads skip the build and return the same object. The static fields are
/// shared by every caller in the process. The AllOf and AnyOf methods at the end build a new
/// composite matcher on each call and keep nothing.
/// </summary>
public sealed class GameMatcher {
    /// <summary>
    /// Backing fields for the properties below. Each stays null until its property is first read
    /// and nothing in this class clears it again, so the matcher built then is shared by every
    /// later caller.
    /// </summary>
    static Entitas.IMatcher<GameEntity> _matcherAcceptQuest;
    static Entitas.IMatcher<GameEntity> _matcherActionData;
    static Entitas.IMatcher<GameEntity> _matcherActionExecutor;
    static Entitas.IMatcher<GameEntity> _matcherActionInterceptorSource;
    static Entitas.IMatcher<GameEntity> _matcherAffectedCards;
    static Entitas.IMatcher<GameEntity> _matcherAnimationTrigger;
    static Entitas.IMatcher<GameEntity> _matcherAnimationTriggerListener;
    static Entitas.IMatcher<GameEntity> _matcherAnyAnimationTriggerListener;
    static Entitas.IMatcher<GameEntity> _matcherApproachable8Neighbor;
    static Entitas.IMatcher<GameEntity> _matcherAttackedThisTurn;
    static Entitas.IMatcher<GameEntity> _matcherAttackingWithWeapon;
    static Entitas.IMatcher<GameEntity> _matcherAttackValue;
    static Entitas.IMatcher<GameEntity> _matcherAttackValueModifier;
    static Entitas.IMatcher<GameEntity> _matcherBacktrackPunishment;
    static Entitas.IMatcher<GameEntity> _matcherBanishedCards;
    static Entitas.IMatcher<GameEntity> _matcherBeenAttackedThisTurn;
    static Entitas.IMatcher<GameEntity> _matcherBoardLocation;
    static Entitas.IMatcher<GameEntity> _matcherBoardLocationEntity;
    static Entitas.IMatcher<GameEntity> _matcherBoss;
    static Entitas.IMatcher<GameEntity> _matcherBossImmunity;
    static Entitas.IMatcher<GameEntity> _matcherBossPhase;
    static Entitas.IMatcher<GameEntity> _matcherCardActive;
    static Entitas.IMatcher<GameEntity> _matcherCardArea;
    static Entitas.IMatcher<GameEntity> _matcherCard;
    static Entitas.IMatcher<GameEntity> _matcherCardFlipped;
    static Entitas.IMatcher<GameEntity> _matcherCardInPileIndex;
    static Entitas.IMatcher<GameEntity> _matcherCardInteractable;
    static Entitas.IMatcher<GameEntity> _matcherCardMove;
    static Entitas.IMatcher<GameEntity> _matcherCardMoveFraction;
    static Entitas.IMatcher<GameEntity> _matcherCardMoveListener;
    static Entitas.IMatcher<GameEntity> _matcherCardMoveRemovedListener;
    static Entitas.IMatcher<GameEntity> _matcherCardPile;
    static Entitas.IMatcher<GameEntity> _matcherCardsInPile;
    static Entitas.IMatcher<GameEntity> _matcherChannelling;
    static Entitas.IMatcher<GameEntity> _matcherChooseRoom;
    static Entitas.IMatcher<GameEntity> _matcherChosenRoom;
    static Entitas.IMatcher<GameEntity> _matcherCollectedGold;
    static Entitas.IMatcher<GameEntity> _matcherCollectedKeys;
    static Entitas.IMatcher<GameEntity> _matcherCurrentUIAction;
    static Entitas.IMatcher<GameEntity> _matcherDeckInventory;
    static Entitas.IMatcher<GameEntity> _matcherDefenseValue;
    static Entitas.IMatcher<GameEntity> _matcherDefenseValueModifier;
    static Entitas.IMatcher<GameEntity> _matcherDepthCounter;
    static Entitas.IMatcher<GameEntity> _matcherDestroyed;
    static Entitas.IMatcher<GameEntity> _matcherDungeonRunDeck;
    static Entitas.IMatcher<GameEntity> _matcherDungeonRunStats;
    static Entitas.IMatcher<GameEntity> _matcherEnemiesDefeated;
    static Entitas.IMatcher<GameEntity> _matcherEnemy;
    static Entitas.IMatcher<GameEntity> _matcherEthereal;
    static Entitas.IMatcher<GameEntity> _matcherFinalAttackValue;
    static Entitas.IMatcher<GameEntity> _matcherFinalDefenseValue;
    static Entitas.IMatcher<GameEntity> _matcherFinalSpellTarget;
    static Entitas.IMatcher<GameEntity> _matcherFloor;
    static Entitas.IMatcher<GameEntity> _matcherFloorSeed;
    static Entitas.IMatcher<GameEntity> _matcherFloorWon;
    static Entitas.IMatcher<GameEntity> _matcherForcedNextMezzanineNumber;
    static Entitas.IMatcher<GameEntity> _matcherGameActionDataListener;
    static Entitas.IMatcher<GameEntity> _matcherGameAnyRoomClearedListener;
    static Entitas.IMatcher<GameEntity> _matcherGameAttackValueListener;
    static Entitas.IMatcher<GameEntity> _matcherGameAttackValueModifierListener;
    static Entitas.IMatcher<GameEntity> _matcherGameBoardLocationListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCardActiveListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCardActiveRemovedListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCardAreaListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCardsInPileListener;
    static Entitas.IMatcher<GameEntity> _matcherGameChannellingListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCollectedGoldListener;
    static Entitas.IMatcher<GameEntity> _matcherGameCollectedKeysListener;
    static Entitas.IMatcher<GameEntity> _matcherGameDefenseValueListener;
    static Entitas.IMatcher<GameEntity> _matcherGameDefenseValueModifierListener;
    static Entitas.IMatcher<GameEntity> _matcherGameDestroyedListener;
    static Entitas.IMatcher<GameEntity> _matcherGameDungeonRunStatsListener;
    static Entitas.IMatcher<GameEntity> _matcherGameEnemiesDefeatedListener;
    static Entitas.IMatcher<GameEntity> _matcherGameFinalAttackValueListener;
    static Entitas.IMatcher<GameEntity> _matcherGameFinalDefenseValueListener;
    static Entitas.IMatcher<GameEntity> _matcherGameFinalSpellTargetListener;
    static Entitas.IMatcher<GameEntity> _matcherGameHealthListener;
    static Entitas.IMatcher<GameEntity> _matcherGameQuestStateListener;
    static Entitas.IMatcher<GameEntity> _matcherGameRoomStatsListener;
    static Entitas.IMatcher<GameEntity> _matcherGameTeleportCounterListener;
    static Entitas.IMatcher<GameEntity> _matcherGameTurnListener;
    static Entitas.IMatcher<GameEntity> _matcherGlobalBuffs;
    static Entitas.IMatcher<GameEntity> _matcherHealth;
    static Entitas.IMatcher<GameEntity> _matcherHero;
    static Entitas.IMatcher<GameEntity> _matcherHeroDied;
    static Entitas.IMatcher<GameEntity> _matcherHeroRoomState;
    static Entitas.IMatcher<GameEntity> _matcherID;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToAuras;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToFalling;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToFire;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToHoly;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToLightning;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToPoison;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToPush;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToScrolls;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToSleep;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToSpells;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToTrinkets;
    static Entitas.IMatcher<GameEntity> _matcherImmunityToWeaponAttacks;
    static Entitas.IMatcher<GameEntity> _matcherIngameTick;
    static Entitas.IMatcher<GameEntity> _matcherInscription;
    static Entitas.IMatcher<GameEntity> _matcherLineOfSight8DirectionVia;
    static Entitas.IMatcher<GameEntity> _matcherLineOfSightVia;
    static Entitas.IMatcher<GameEntity> _matcherLootDrop;
    static Entitas.IMatcher<GameEntity> _matcherMapLocation;
    static Entitas.IMatcher<GameEntity> _matcherMovedThisTurn;
    static Entitas.IMatcher<GameEntity> _matcherMoveToNextFloor;
    static Entitas.IMatcher<GameEntity> _matcherNumBacktracks;
    static Entitas.IMatcher<GameEntity> _matcherOnMezzanine;
    static Entitas.IMatcher<GameEntity> _matcherOnSale;
    static Entitas.IMatcher<GameEntity> _matcherOriginRelevant;
    static Entitas.IMatcher<GameEntity> _matcherPoison;
    static Entitas.IMatcher<GameEntity> _matcherPosition;
    static Entitas.IMatcher<GameEntity> _matcherPositionListener;
    static Entitas.IMatcher<GameEntity> _matcherPreviousBoardLocation;
    static Entitas.IMatcher<GameEntity> _matcherProjectile;
    static Entitas.IMatcher<GameEntity> _matcherProjectileMovement;
    static Entitas.IMatcher<GameEntity> _matcherQuestDetails;
    static Entitas.IMatcher<GameEntity> _matcherQuestID;
    static Entitas.IMatcher<GameEntity> _matcherQuestState;
    static Entitas.IMatcher<GameEntity> _matcherQueuedUIAction;
    static Entitas.IMatcher<GameEntity> _matcherQuickTurn;
    static Entitas.IMatcher<GameEntity> _matcherReachableVia;
    static Entitas.IMatcher<GameEntity> _matcherRoomCleared;
    static Entitas.IMatcher<GameEntity> _matcherRoom;
    static Entitas.IMatcher<GameEntity> _matcherRoomPhase;
    static Entitas.IMatcher<GameEntity> _matcherRoomStats;
    static Entitas.IMatcher<GameEntity> _matcherRotation;
    static Entitas.IMatcher<GameEntity> _matcherRotationListener;
    static Entitas.IMatcher<GameEntity> _matcherRunAccessibilityOptions;
    static Entitas.IMatcher<GameEntity> _matcherRunDifficulty;
    static Entitas.IMatcher<GameEntity> _matcherRunLost;
    static Entitas.IMatcher<GameEntity> _matcherScale;
    static Entitas.IMatcher<GameEntity> _matcherScaleListener;
    static Entitas.IMatcher<GameEntity> _matcherSleeping;
    static Entitas.IMatcher<GameEntity> _matcherSoaringShieldReference;
    static Entitas.IMatcher<GameEntity> _matcherSoundTrigger;
    static Entitas.IMatcher<GameEntity> _matcherSoundTriggerListener;
    static Entitas.IMatcher<GameEntity> _matcherSpellInteractable;
    static Entitas.IMatcher<GameEntity> _matcherSpentMoney;
    static Entitas.IMatcher<GameEntity> _matcherSpentWingedKey;
    static Entitas.IMatcher<GameEntity> _matcherStealth;
    static Entitas.IMatcher<GameEntity> _matcherStickyOffset;
    static Entitas.IMatcher<GameEntity> _matcherTalkToNPC;
    static Entitas.IMatcher<GameEntity> _matcherTalkToQuestGiver;
    static Entitas.IMatcher<GameEntity> _matcherTelegraphedMove;
    static Entitas.IMatcher<GameEntity> _matcherTeleportableLocation;
    static Entitas.IMatcher<GameEntity> _matcherTeleportCounter;
    static Entitas.IMatcher<GameEntity> _matcherTemporary;
    static Entitas.IMatcher<GameEntity> _matcherTrinketCounter;
    static Entitas.IMatcher<GameEntity> _matcherTurn;
    static Entitas.IMatcher<GameEntity> _matcherUIActionQueue;
    static Entitas.IMatcher<GameEntity> _matcherUIActionQueueListener;
    static Entitas.IMatcher<GameEntity> _matcherUIMouseHovered;
    static Entitas.IMatcher<GameEntity> _matcherUITouchPressed;
    static Entitas.IMatcher<GameEntity> _matcherUndosLeft;

    /// <summary>
    /// Matches any entity that holds the AcceptQuest component, whatever else it carries. The same
    /// build-once steps repeat in every single-component property that follows; only the field and
    /// the lookup index change.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AcceptQuest {
        get {
            // Null means the matcher has not been built yet. Once the field is stored it is never
            // cleared here, so every later read goes straight to the return.
            if (_matcherAcceptQuest == null) {
                // AllOf returns the IAllOfMatcher interface. The cast to the concrete Matcher
                // class is what exposes the componentNames field set on the next line.
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AcceptQuest);
                // With the names attached, the matcher's text form shows component names rather
                // than bare indices, which helps when a matcher or group is printed while
                // debugging.
                matcher.componentNames = GameComponentsLookup.componentNames;
                // The field is assigned only after the names are set, so the cached instance is
                // already complete when a later read first sees it.
                _matcherAcceptQuest = matcher;
            }

            // Returns the cached reference, so two reads of AcceptQuest give the very same object.
            return _matcherAcceptQuest;
        }
    }

    /// <summary>
    /// Built on first read from GameComponentsLookup.ActionData and kept in _matcherActionData.
    /// Entities that lack that one component never match.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ActionData {
        get {
            if (_matcherActionData == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ActionData);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherActionData = matcher;
            }

            return _matcherActionData;
        }
    }

    /// <summary>
    /// Single-index matcher for ActionExecutor. To test more than one component, combine it with
    /// others through the AllOf or AnyOf helpers at the bottom of the class.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ActionExecutor {
        get {
            if (_matcherActionExecutor == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ActionExecutor);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherActionExecutor = matcher;
            }

            return _matcherActionExecutor;
        }
    }

    /// <summary>
    /// Cached in _matcherActionInterceptorSource after the first read. The only requirement is the
    /// single component index ActionInterceptorSource.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ActionInterceptorSource {
        get {
            if (_matcherActionInterceptorSource == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ActionInterceptorSource);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherActionInterceptorSource = matcher;
            }

            return _matcherActionInterceptorSource;
        }
    }

    /// <summary>
    /// Lazily built matcher over the AffectedCards index alone, with component names attached for
    /// readable output.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AffectedCards {
        get {
            if (_matcherAffectedCards == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AffectedCards);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAffectedCards = matcher;
            }

            return _matcherAffectedCards;
        }
    }

    /// <summary>
    /// Matches entities that carry AnimationTrigger. It is independent of AnimationTriggerListener
    /// below, so a listener entity without the trigger does not match here.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AnimationTrigger {
        get {
            if (_matcherAnimationTrigger == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AnimationTrigger);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAnimationTrigger = matcher;
            }

            return _matcherAnimationTrigger;
        }
    }

    /// <summary>
    /// Tests only for AnimationTriggerListener and not for AnimationTrigger. Requiring both takes
    /// AllOf(AnimationTrigger, AnimationTriggerListener).
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AnimationTriggerListener {
        get {
            if (_matcherAnimationTriggerListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AnimationTriggerListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAnimationTriggerListener = matcher;
            }

            return _matcherAnimationTriggerListener;
        }
    }

    /// <summary>
    /// Uses a separate index from AnimationTriggerListener, so an entity holding only one of the
    /// two listener components matches only the matcher for that one.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AnyAnimationTriggerListener {
        get {
            if (_matcherAnyAnimationTriggerListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AnyAnimationTriggerListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAnyAnimationTriggerListener = matcher;
            }

            return _matcherAnyAnimationTriggerListener;
        }
    }

    /// <summary>
    /// Single-component matcher on Approachable8Neighbor, created once and then reused from
    /// _matcherApproachable8Neighbor.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Approachable8Neighbor {
        get {
            if (_matcherApproachable8Neighbor == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Approachable8Neighbor);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherApproachable8Neighbor = matcher;
            }

            return _matcherApproachable8Neighbor;
        }
    }

    /// <summary>
    /// Matches holders of AttackedThisTurn. BeenAttackedThisTurn further down is a different index,
    /// and this matcher does not imply it.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AttackedThisTurn {
        get {
            if (_matcherAttackedThisTurn == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AttackedThisTurn);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAttackedThisTurn = matcher;
            }

            return _matcherAttackedThisTurn;
        }
    }

    /// <summary>
    /// The first read builds the all-of matcher for AttackingWithWeapon, and every later read
    /// returns that same instance.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AttackingWithWeapon {
        get {
            if (_matcherAttackingWithWeapon == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AttackingWithWeapon);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAttackingWithWeapon = matcher;
            }

            return _matcherAttackingWithWeapon;
        }
    }

    /// <summary>
    /// Requires AttackValue only. AttackValueModifier and FinalAttackValue each have their own
    /// index and their own matcher, so none of the three implies the others.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AttackValue {
        get {
            if (_matcherAttackValue == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AttackValue);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAttackValue = matcher;
            }

            return _matcherAttackValue;
        }
    }

    /// <summary>
    /// Cached matcher over AttackValueModifier. An entity with the modifier but no AttackValue
    /// still matches here.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> AttackValueModifier {
        get {
            if (_matcherAttackValueModifier == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.AttackValueModifier);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherAttackValueModifier = matcher;
            }

            return _matcherAttackValueModifier;
        }
    }

    /// <summary>
    /// Matches entities holding BacktrackPunishment. Once built, the instance lives in
    /// _matcherBacktrackPunishment.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BacktrackPunishment {
        get {
            if (_matcherBacktrackPunishment == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BacktrackPunishment);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBacktrackPunishment = matcher;
            }

            return _matcherBacktrackPunishment;
        }
    }

    /// <summary>
    /// Single-index all-of matcher for BanishedCards, built lazily with component names attached.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BanishedCards {
        get {
            if (_matcherBanishedCards == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BanishedCards);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBanishedCards = matcher;
            }

            return _matcherBanishedCards;
        }
    }

    /// <summary>
    /// Tests for BeenAttackedThisTurn alone. AttackedThisTurn above is a separate index with a
    /// similar name.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BeenAttackedThisTurn {
        get {
            if (_matcherBeenAttackedThisTurn == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BeenAttackedThisTurn);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBeenAttackedThisTurn = matcher;
            }

            return _matcherBeenAttackedThisTurn;
        }
    }

    /// <summary>
    /// Matches entities that carry BoardLocation. PreviousBoardLocation and BoardLocationEntity are
    /// other indices and are not required.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BoardLocation {
        get {
            if (_matcherBoardLocation == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BoardLocation);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBoardLocation = matcher;
            }

            return _matcherBoardLocation;
        }
    }

    /// <summary>
    /// Built from the BoardLocationEntity index, which differs from BoardLocation, so the two
    /// matchers can select different sets of entities.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BoardLocationEntity {
        get {
            if (_matcherBoardLocationEntity == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BoardLocationEntity);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBoardLocationEntity = matcher;
            }

            return _matcherBoardLocationEntity;
        }
    }

    /// <summary>
    /// Matches any entity with the Boss component. Use AllOf(Boss, BossPhase) when both components
    /// must be present.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Boss {
        get {
            if (_matcherBoss == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Boss);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBoss = matcher;
            }

            return _matcherBoss;
        }
    }

    /// <summary>
    /// Cached single-component matcher for BossImmunity, independent of Boss.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BossImmunity {
        get {
            if (_matcherBossImmunity == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BossImmunity);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBossImmunity = matcher;
            }

            return _matcherBossImmunity;
        }
    }

    /// <summary>
    /// Matches holders of BossPhase, whatever other components they have.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> BossPhase {
        get {
            if (_matcherBossPhase == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.BossPhase);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherBossPhase = matcher;
            }

            return _matcherBossPhase;
        }
    }

    /// <summary>
    /// Requires only CardActive. It does not also require Card, because each property here tests a
    /// single index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardActive {
        get {
            if (_matcherCardActive == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardActive);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardActive = matcher;
            }

            return _matcherCardActive;
        }
    }

    /// <summary>
    /// Lazily created matcher for the CardArea index, stored in _matcherCardArea.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardArea {
        get {
            if (_matcherCardArea == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardArea);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardArea = matcher;
            }

            return _matcherCardArea;
        }
    }

    /// <summary>
    /// Matches every entity that carries Card. Narrow it with AllOf, for example AllOf(Card,
    /// CardFlipped), to require a second component as well.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Card {
        get {
            if (_matcherCard == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Card);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCard = matcher;
            }

            return _matcherCard;
        }
    }

    /// <summary>
    /// Single-index matcher for CardFlipped, reused after it is first built.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardFlipped {
        get {
            if (_matcherCardFlipped == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardFlipped);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardFlipped = matcher;
            }

            return _matcherCardFlipped;
        }
    }

    /// <summary>
    /// Tests for CardInPileIndex. CardsInPile and CardPile are distinct indices with their own
    /// matchers.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardInPileIndex {
        get {
            if (_matcherCardInPileIndex == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardInPileIndex);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardInPileIndex = matcher;
            }

            return _matcherCardInPileIndex;
        }
    }

    /// <summary>
    /// Matches entities with CardInteractable. SpellInteractable further down is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardInteractable {
        get {
            if (_matcherCardInteractable == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardInteractable);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardInteractable = matcher;
            }

            return _matcherCardInteractable;
        }
    }

    /// <summary>
    /// Matches holders of CardMove only. CardMoveFraction and the two CardMove listener indices are
    /// not implied.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardMove {
        get {
            if (_matcherCardMove == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardMove);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardMove = matcher;
            }

            return _matcherCardMove;
        }
    }

    /// <summary>
    /// All-of matcher on CardMoveFraction, built once on first access.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardMoveFraction {
        get {
            if (_matcherCardMoveFraction == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardMoveFraction);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardMoveFraction = matcher;
            }

            return _matcherCardMoveFraction;
        }
    }

    /// <summary>
    /// Tests for CardMoveListener and not for CardMove, so a listener entity matches here even
    /// while it has no CardMove.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardMoveListener {
        get {
            if (_matcherCardMoveListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardMoveListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardMoveListener = matcher;
            }

            return _matcherCardMoveListener;
        }
    }

    /// <summary>
    /// Uses a separate index from CardMoveListener, so an entity must hold CardMoveRemovedListener
    /// itself to match.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardMoveRemovedListener {
        get {
            if (_matcherCardMoveRemovedListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardMoveRemovedListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardMoveRemovedListener = matcher;
            }

            return _matcherCardMoveRemovedListener;
        }
    }

    /// <summary>
    /// Cached matcher for CardPile, stored in _matcherCardPile after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardPile {
        get {
            if (_matcherCardPile == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardPile);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardPile = matcher;
            }

            return _matcherCardPile;
        }
    }

    /// <summary>
    /// Matches entities holding CardsInPile. GameCardsInPileListener below is the separate listener
    /// index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CardsInPile {
        get {
            if (_matcherCardsInPile == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CardsInPile);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCardsInPile = matcher;
            }

            return _matcherCardsInPile;
        }
    }

    /// <summary>
    /// Single-component matcher for Channelling. GameChannellingListener is kept as a different
    /// index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Channelling {
        get {
            if (_matcherChannelling == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Channelling);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherChannelling = matcher;
            }

            return _matcherChannelling;
        }
    }

    /// <summary>
    /// Matches entities with ChooseRoom. ChosenRoom is its own index, so the two matchers overlap
    /// only on entities that carry both.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ChooseRoom {
        get {
            if (_matcherChooseRoom == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ChooseRoom);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherChooseRoom = matcher;
            }

            return _matcherChooseRoom;
        }
    }

    /// <summary>
    /// Lazily built all-of matcher for ChosenRoom.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ChosenRoom {
        get {
            if (_matcherChosenRoom == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ChosenRoom);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherChosenRoom = matcher;
            }

            return _matcherChosenRoom;
        }
    }

    /// <summary>
    /// Requires CollectedGold. Matching depends only on whether the component is present, not on
    /// any data inside it.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CollectedGold {
        get {
            if (_matcherCollectedGold == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CollectedGold);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCollectedGold = matcher;
            }

            return _matcherCollectedGold;
        }
    }

    /// <summary>
    /// Matches holders of CollectedKeys by presence alone, reusing the instance in
    /// _matcherCollectedKeys.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CollectedKeys {
        get {
            if (_matcherCollectedKeys == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CollectedKeys);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCollectedKeys = matcher;
            }

            return _matcherCollectedKeys;
        }
    }

    /// <summary>
    /// Single-index matcher for CurrentUIAction. QueuedUIAction and UIActionQueue are separate
    /// indices.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> CurrentUIAction {
        get {
            if (_matcherCurrentUIAction == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.CurrentUIAction);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherCurrentUIAction = matcher;
            }

            return _matcherCurrentUIAction;
        }
    }

    /// <summary>
    /// Built from GameComponentsLookup.DeckInventory on first read and then cached.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DeckInventory {
        get {
            if (_matcherDeckInventory == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DeckInventory);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDeckInventory = matcher;
            }

            return _matcherDeckInventory;
        }
    }

    /// <summary>
    /// Requires DefenseValue only, in the same way as AttackValue. DefenseValueModifier and
    /// FinalDefenseValue are not implied.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DefenseValue {
        get {
            if (_matcherDefenseValue == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DefenseValue);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDefenseValue = matcher;
            }

            return _matcherDefenseValue;
        }
    }

    /// <summary>
    /// Matches entities with DefenseValueModifier whether or not they also hold DefenseValue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DefenseValueModifier {
        get {
            if (_matcherDefenseValueModifier == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DefenseValueModifier);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDefenseValueModifier = matcher;
            }

            return _matcherDefenseValueModifier;
        }
    }

    /// <summary>
    /// Cached all-of matcher over the DepthCounter index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DepthCounter {
        get {
            if (_matcherDepthCounter == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DepthCounter);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDepthCounter = matcher;
            }

            return _matcherDepthCounter;
        }
    }

    /// <summary>
    /// Matches entities that carry Destroyed. GameDestroyedListener is a different index with its
    /// own matcher.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Destroyed {
        get {
            if (_matcherDestroyed == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Destroyed);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDestroyed = matcher;
            }

            return _matcherDestroyed;
        }
    }

    /// <summary>
    /// Single-component matcher for DungeonRunDeck, stored in _matcherDungeonRunDeck.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DungeonRunDeck {
        get {
            if (_matcherDungeonRunDeck == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DungeonRunDeck);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDungeonRunDeck = matcher;
            }

            return _matcherDungeonRunDeck;
        }
    }

    /// <summary>
    /// Matches holders of DungeonRunStats. Listeners for it are matched by
    /// GameDungeonRunStatsListener instead.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> DungeonRunStats {
        get {
            if (_matcherDungeonRunStats == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.DungeonRunStats);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherDungeonRunStats = matcher;
            }

            return _matcherDungeonRunStats;
        }
    }

    /// <summary>
    /// All-of matcher on EnemiesDefeated, built the first time it is read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> EnemiesDefeated {
        get {
            if (_matcherEnemiesDefeated == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.EnemiesDefeated);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherEnemiesDefeated = matcher;
            }

            return _matcherEnemiesDefeated;
        }
    }

    /// <summary>
    /// Matches any entity with Enemy. AnyOf(Hero, Enemy) at the bottom of the class would match
    /// entities that hold either of the two.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Enemy {
        get {
            if (_matcherEnemy == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Enemy);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherEnemy = matcher;
            }

            return _matcherEnemy;
        }
    }

    /// <summary>
    /// Single-index matcher for Ethereal, reused after it is first built.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Ethereal {
        get {
            if (_matcherEthereal == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Ethereal);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherEthereal = matcher;
            }

            return _matcherEthereal;
        }
    }

    /// <summary>
    /// Tests for FinalAttackValue alone, independent of AttackValue and AttackValueModifier.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> FinalAttackValue {
        get {
            if (_matcherFinalAttackValue == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.FinalAttackValue);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFinalAttackValue = matcher;
            }

            return _matcherFinalAttackValue;
        }
    }

    /// <summary>
    /// Matches entities with FinalDefenseValue, which is a separate index from DefenseValue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> FinalDefenseValue {
        get {
            if (_matcherFinalDefenseValue == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.FinalDefenseValue);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFinalDefenseValue = matcher;
            }

            return _matcherFinalDefenseValue;
        }
    }

    /// <summary>
    /// Cached matcher over FinalSpellTarget. GameFinalSpellTargetListener is the separate listener
    /// index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> FinalSpellTarget {
        get {
            if (_matcherFinalSpellTarget == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.FinalSpellTarget);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFinalSpellTarget = matcher;
            }

            return _matcherFinalSpellTarget;
        }
    }

    /// <summary>
    /// Matches holders of Floor. FloorSeed and FloorWon have their own indices and are not
    /// required.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Floor {
        get {
            if (_matcherFloor == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Floor);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFloor = matcher;
            }

            return _matcherFloor;
        }
    }

    /// <summary>
    /// Single-component matcher for FloorSeed, created lazily.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> FloorSeed {
        get {
            if (_matcherFloorSeed == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.FloorSeed);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFloorSeed = matcher;
            }

            return _matcherFloorSeed;
        }
    }

    /// <summary>
    /// All-of matcher for FloorWon, kept in _matcherFloorWon after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> FloorWon {
        get {
            if (_matcherFloorWon == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.FloorWon);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherFloorWon = matcher;
            }

            return _matcherFloorWon;
        }
    }

    /// <summary>
    /// Matches entities that carry ForcedNextMezzanineNumber. OnMezzanine is a different index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ForcedNextMezzanineNumber {
        get {
            if (_matcherForcedNextMezzanineNumber == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ForcedNextMezzanineNumber);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherForcedNextMezzanineNumber = matcher;
            }

            return _matcherForcedNextMezzanineNumber;
        }
    }

    /// <summary>
    /// Tests for the GameActionDataListener index and not for ActionData, so it selects entities by
    /// the listener component alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameActionDataListener {
        get {
            if (_matcherGameActionDataListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameActionDataListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameActionDataListener = matcher;
            }

            return _matcherGameActionDataListener;
        }
    }

    /// <summary>
    /// Matches entities with GameAnyRoomClearedListener. RoomCleared itself is not required.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameAnyRoomClearedListener {
        get {
            if (_matcherGameAnyRoomClearedListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameAnyRoomClearedListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameAnyRoomClearedListener = matcher;
            }

            return _matcherGameAnyRoomClearedListener;
        }
    }

    /// <summary>
    /// Single-index matcher for GameAttackValueListener, independent of whether the entity holds
    /// AttackValue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameAttackValueListener {
        get {
            if (_matcherGameAttackValueListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameAttackValueListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameAttackValueListener = matcher;
            }

            return _matcherGameAttackValueListener;
        }
    }

    /// <summary>
    /// Cached matcher on GameAttackValueModifierListener alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameAttackValueModifierListener {
        get {
            if (_matcherGameAttackValueModifierListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameAttackValueModifierListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameAttackValueModifierListener = matcher;
            }

            return _matcherGameAttackValueModifierListener;
        }
    }

    /// <summary>
    /// Matches holders of GameBoardLocationListener. Pair it with BoardLocation through AllOf when
    /// both are needed.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameBoardLocationListener {
        get {
            if (_matcherGameBoardLocationListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameBoardLocationListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameBoardLocationListener = matcher;
            }

            return _matcherGameBoardLocationListener;
        }
    }

    /// <summary>
    /// Tests for GameCardActiveListener only. GameCardActiveRemovedListener is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCardActiveListener {
        get {
            if (_matcherGameCardActiveListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCardActiveListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCardActiveListener = matcher;
            }

            return _matcherGameCardActiveListener;
        }
    }

    /// <summary>
    /// Matches entities with GameCardActiveRemovedListener, which is a different index from
    /// GameCardActiveListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCardActiveRemovedListener {
        get {
            if (_matcherGameCardActiveRemovedListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCardActiveRemovedListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCardActiveRemovedListener = matcher;
            }

            return _matcherGameCardActiveRemovedListener;
        }
    }

    /// <summary>
    /// Lazily built all-of matcher for GameCardAreaListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCardAreaListener {
        get {
            if (_matcherGameCardAreaListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCardAreaListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCardAreaListener = matcher;
            }

            return _matcherGameCardAreaListener;
        }
    }

    /// <summary>
    /// Matches entities that carry GameCardsInPileListener, whether or not CardsInPile is present.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCardsInPileListener {
        get {
            if (_matcherGameCardsInPileListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCardsInPileListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCardsInPileListener = matcher;
            }

            return _matcherGameCardsInPileListener;
        }
    }

    /// <summary>
    /// Single-component matcher for GameChannellingListener, cached after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameChannellingListener {
        get {
            if (_matcherGameChannellingListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameChannellingListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameChannellingListener = matcher;
            }

            return _matcherGameChannellingListener;
        }
    }

    /// <summary>
    /// Matches holders of GameCollectedGoldListener alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCollectedGoldListener {
        get {
            if (_matcherGameCollectedGoldListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCollectedGoldListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCollectedGoldListener = matcher;
            }

            return _matcherGameCollectedGoldListener;
        }
    }

    /// <summary>
    /// All-of matcher over GameCollectedKeysListener, stored in _matcherGameCollectedKeysListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameCollectedKeysListener {
        get {
            if (_matcherGameCollectedKeysListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameCollectedKeysListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameCollectedKeysListener = matcher;
            }

            return _matcherGameCollectedKeysListener;
        }
    }

    /// <summary>
    /// Tests for GameDefenseValueListener without requiring DefenseValue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameDefenseValueListener {
        get {
            if (_matcherGameDefenseValueListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameDefenseValueListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameDefenseValueListener = matcher;
            }

            return _matcherGameDefenseValueListener;
        }
    }

    /// <summary>
    /// Cached single-index matcher for GameDefenseValueModifierListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameDefenseValueModifierListener {
        get {
            if (_matcherGameDefenseValueModifierListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameDefenseValueModifierListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameDefenseValueModifierListener = matcher;
            }

            return _matcherGameDefenseValueModifierListener;
        }
    }

    /// <summary>
    /// Matches entities holding GameDestroyedListener. Destroyed itself is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameDestroyedListener {
        get {
            if (_matcherGameDestroyedListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameDestroyedListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameDestroyedListener = matcher;
            }

            return _matcherGameDestroyedListener;
        }
    }

    /// <summary>
    /// Single-component matcher for GameDungeonRunStatsListener, built once.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameDungeonRunStatsListener {
        get {
            if (_matcherGameDungeonRunStatsListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameDungeonRunStatsListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameDungeonRunStatsListener = matcher;
            }

            return _matcherGameDungeonRunStatsListener;
        }
    }

    /// <summary>
    /// Matches holders of GameEnemiesDefeatedListener, independent of EnemiesDefeated.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameEnemiesDefeatedListener {
        get {
            if (_matcherGameEnemiesDefeatedListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameEnemiesDefeatedListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameEnemiesDefeatedListener = matcher;
            }

            return _matcherGameEnemiesDefeatedListener;
        }
    }

    /// <summary>
    /// All-of matcher for GameFinalAttackValueListener, reused after it is first built.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameFinalAttackValueListener {
        get {
            if (_matcherGameFinalAttackValueListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameFinalAttackValueListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameFinalAttackValueListener = matcher;
            }

            return _matcherGameFinalAttackValueListener;
        }
    }

    /// <summary>
    /// Tests for GameFinalDefenseValueListener alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameFinalDefenseValueListener {
        get {
            if (_matcherGameFinalDefenseValueListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameFinalDefenseValueListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameFinalDefenseValueListener = matcher;
            }

            return _matcherGameFinalDefenseValueListener;
        }
    }

    /// <summary>
    /// Cached matcher on GameFinalSpellTargetListener, separate from FinalSpellTarget.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameFinalSpellTargetListener {
        get {
            if (_matcherGameFinalSpellTargetListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameFinalSpellTargetListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameFinalSpellTargetListener = matcher;
            }

            return _matcherGameFinalSpellTargetListener;
        }
    }

    /// <summary>
    /// Matches entities with GameHealthListener. This matcher does not require Health.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameHealthListener {
        get {
            if (_matcherGameHealthListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameHealthListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameHealthListener = matcher;
            }

            return _matcherGameHealthListener;
        }
    }

    /// <summary>
    /// Single-index matcher for GameQuestStateListener, independent of QuestState.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameQuestStateListener {
        get {
            if (_matcherGameQuestStateListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameQuestStateListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameQuestStateListener = matcher;
            }

            return _matcherGameQuestStateListener;
        }
    }

    /// <summary>
    /// Matches holders of GameRoomStatsListener, created lazily.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameRoomStatsListener {
        get {
            if (_matcherGameRoomStatsListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameRoomStatsListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameRoomStatsListener = matcher;
            }

            return _matcherGameRoomStatsListener;
        }
    }

    /// <summary>
    /// All-of matcher for GameTeleportCounterListener that does not require TeleportCounter.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameTeleportCounterListener {
        get {
            if (_matcherGameTeleportCounterListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameTeleportCounterListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameTeleportCounterListener = matcher;
            }

            return _matcherGameTeleportCounterListener;
        }
    }

    /// <summary>
    /// Tests for GameTurnListener alone. Turn has its own matcher further down.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GameTurnListener {
        get {
            if (_matcherGameTurnListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GameTurnListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGameTurnListener = matcher;
            }

            return _matcherGameTurnListener;
        }
    }

    /// <summary>
    /// Cached single-component matcher for GlobalBuffs.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> GlobalBuffs {
        get {
            if (_matcherGlobalBuffs == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.GlobalBuffs);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherGlobalBuffs = matcher;
            }

            return _matcherGlobalBuffs;
        }
    }

    /// <summary>
    /// Matches every entity that carries Health. AllOf(Hero, Health), for example, narrows it to
    /// entities that also hold Hero.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Health {
        get {
            if (_matcherHealth == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Health);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherHealth = matcher;
            }

            return _matcherHealth;
        }
    }

    /// <summary>
    /// Matches holders of Hero. HeroDied and HeroRoomState are other indices and are not implied.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Hero {
        get {
            if (_matcherHero == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Hero);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherHero = matcher;
            }

            return _matcherHero;
        }
    }

    /// <summary>
    /// Single-index matcher for HeroDied, independent of Hero.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> HeroDied {
        get {
            if (_matcherHeroDied == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.HeroDied);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherHeroDied = matcher;
            }

            return _matcherHeroDied;
        }
    }

    /// <summary>
    /// Lazily built all-of matcher for HeroRoomState.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> HeroRoomState {
        get {
            if (_matcherHeroRoomState == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.HeroRoomState);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherHeroRoomState = matcher;
            }

            return _matcherHeroRoomState;
        }
    }

    /// <summary>
    /// Matches entities that hold the component at GameComponentsLookup.ID, cached in _matcherID.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ID {
        get {
            if (_matcherID == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ID);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherID = matcher;
            }

            return _matcherID;
        }
    }

    /// <summary>
    /// First of the ImmunityTo matchers. Each one tests a single index, so finding entities with at
    /// least one immunity takes AnyOf over several of them.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToAuras {
        get {
            if (_matcherImmunityToAuras == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToAuras);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToAuras = matcher;
            }

            return _matcherImmunityToAuras;
        }
    }

    /// <summary>
    /// Single-component matcher for ImmunityToFalling. It does not imply any other ImmunityTo
    /// index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToFalling {
        get {
            if (_matcherImmunityToFalling == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToFalling);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToFalling = matcher;
            }

            return _matcherImmunityToFalling;
        }
    }

    /// <summary>
    /// Matches holders of ImmunityToFire alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToFire {
        get {
            if (_matcherImmunityToFire == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToFire);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToFire = matcher;
            }

            return _matcherImmunityToFire;
        }
    }

    /// <summary>
    /// Cached matcher on ImmunityToHoly.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToHoly {
        get {
            if (_matcherImmunityToHoly == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToHoly);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToHoly = matcher;
            }

            return _matcherImmunityToHoly;
        }
    }

    /// <summary>
    /// All-of matcher for ImmunityToLightning, built on first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToLightning {
        get {
            if (_matcherImmunityToLightning == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToLightning);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToLightning = matcher;
            }

            return _matcherImmunityToLightning;
        }
    }

    /// <summary>
    /// Tests for ImmunityToPoison. Poison is a separate index with its own matcher.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToPoison {
        get {
            if (_matcherImmunityToPoison == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToPoison);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToPoison = matcher;
            }

            return _matcherImmunityToPoison;
        }
    }

    /// <summary>
    /// Single-index matcher for ImmunityToPush.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToPush {
        get {
            if (_matcherImmunityToPush == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToPush);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToPush = matcher;
            }

            return _matcherImmunityToPush;
        }
    }

    /// <summary>
    /// Matches entities that carry ImmunityToScrolls, stored in _matcherImmunityToScrolls.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToScrolls {
        get {
            if (_matcherImmunityToScrolls == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToScrolls);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToScrolls = matcher;
            }

            return _matcherImmunityToScrolls;
        }
    }

    /// <summary>
    /// Tests for ImmunityToSleep alone. Sleeping is a different index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToSleep {
        get {
            if (_matcherImmunityToSleep == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToSleep);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToSleep = matcher;
            }

            return _matcherImmunityToSleep;
        }
    }

    /// <summary>
    /// Cached single-component matcher for ImmunityToSpells.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToSpells {
        get {
            if (_matcherImmunityToSpells == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToSpells);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToSpells = matcher;
            }

            return _matcherImmunityToSpells;
        }
    }

    /// <summary>
    /// Matches holders of ImmunityToTrinkets. TrinketCounter plays no part in this match.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToTrinkets {
        get {
            if (_matcherImmunityToTrinkets == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToTrinkets);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToTrinkets = matcher;
            }

            return _matcherImmunityToTrinkets;
        }
    }

    /// <summary>
    /// Last of the ImmunityTo matchers, over the ImmunityToWeaponAttacks index only. Using AllOf
    /// over two of them requires both immunities at once.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ImmunityToWeaponAttacks {
        get {
            if (_matcherImmunityToWeaponAttacks == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ImmunityToWeaponAttacks);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherImmunityToWeaponAttacks = matcher;
            }

            return _matcherImmunityToWeaponAttacks;
        }
    }

    /// <summary>
    /// Single-index matcher for IngameTick, created lazily.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> IngameTick {
        get {
            if (_matcherIngameTick == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.IngameTick);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherIngameTick = matcher;
            }

            return _matcherIngameTick;
        }
    }

    /// <summary>
    /// Matches entities with Inscription, reused from _matcherInscription after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Inscription {
        get {
            if (_matcherInscription == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Inscription);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherInscription = matcher;
            }

            return _matcherInscription;
        }
    }

    /// <summary>
    /// Tests for LineOfSight8DirectionVia. LineOfSightVia is a separate index with its own matcher.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> LineOfSight8DirectionVia {
        get {
            if (_matcherLineOfSight8DirectionVia == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.LineOfSight8DirectionVia);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherLineOfSight8DirectionVia = matcher;
            }

            return _matcherLineOfSight8DirectionVia;
        }
    }

    /// <summary>
    /// Matches holders of LineOfSightVia only, not LineOfSight8DirectionVia.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> LineOfSightVia {
        get {
            if (_matcherLineOfSightVia == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.LineOfSightVia);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherLineOfSightVia = matcher;
            }

            return _matcherLineOfSightVia;
        }
    }

    /// <summary>
    /// Cached all-of matcher for LootDrop.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> LootDrop {
        get {
            if (_matcherLootDrop == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.LootDrop);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherLootDrop = matcher;
            }

            return _matcherLootDrop;
        }
    }

    /// <summary>
    /// Matches entities that carry MapLocation. BoardLocation is a different index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> MapLocation {
        get {
            if (_matcherMapLocation == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.MapLocation);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherMapLocation = matcher;
            }

            return _matcherMapLocation;
        }
    }

    /// <summary>
    /// Single-component matcher for MovedThisTurn.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> MovedThisTurn {
        get {
            if (_matcherMovedThisTurn == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.MovedThisTurn);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherMovedThisTurn = matcher;
            }

            return _matcherMovedThisTurn;
        }
    }

    /// <summary>
    /// Matches holders of MoveToNextFloor, built once on first access.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> MoveToNextFloor {
        get {
            if (_matcherMoveToNextFloor == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.MoveToNextFloor);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherMoveToNextFloor = matcher;
            }

            return _matcherMoveToNextFloor;
        }
    }

    /// <summary>
    /// All-of matcher over NumBacktracks, separate from BacktrackPunishment.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> NumBacktracks {
        get {
            if (_matcherNumBacktracks == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.NumBacktracks);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherNumBacktracks = matcher;
            }

            return _matcherNumBacktracks;
        }
    }

    /// <summary>
    /// Tests for OnMezzanine alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> OnMezzanine {
        get {
            if (_matcherOnMezzanine == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.OnMezzanine);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherOnMezzanine = matcher;
            }

            return _matcherOnMezzanine;
        }
    }

    /// <summary>
    /// Cached single-index matcher for OnSale.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> OnSale {
        get {
            if (_matcherOnSale == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.OnSale);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherOnSale = matcher;
            }

            return _matcherOnSale;
        }
    }

    /// <summary>
    /// Matches entities that carry OriginRelevant, stored in _matcherOriginRelevant.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> OriginRelevant {
        get {
            if (_matcherOriginRelevant == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.OriginRelevant);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherOriginRelevant = matcher;
            }

            return _matcherOriginRelevant;
        }
    }

    /// <summary>
    /// Matches holders of Poison without considering ImmunityToPoison, so finding entities with
    /// both takes AllOf(Poison, ImmunityToPoison).
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Poison {
        get {
            if (_matcherPoison == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Poison);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherPoison = matcher;
            }

            return _matcherPoison;
        }
    }

    /// <summary>
    /// Single-component matcher for Position. PositionListener is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Position {
        get {
            if (_matcherPosition == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Position);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherPosition = matcher;
            }

            return _matcherPosition;
        }
    }

    /// <summary>
    /// Matches entities with PositionListener whether or not they hold Position.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> PositionListener {
        get {
            if (_matcherPositionListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.PositionListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherPositionListener = matcher;
            }

            return _matcherPositionListener;
        }
    }

    /// <summary>
    /// Tests for PreviousBoardLocation, which is a different index from BoardLocation.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> PreviousBoardLocation {
        get {
            if (_matcherPreviousBoardLocation == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.PreviousBoardLocation);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherPreviousBoardLocation = matcher;
            }

            return _matcherPreviousBoardLocation;
        }
    }

    /// <summary>
    /// Matches holders of Projectile. ProjectileMovement is not implied.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Projectile {
        get {
            if (_matcherProjectile == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Projectile);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherProjectile = matcher;
            }

            return _matcherProjectile;
        }
    }

    /// <summary>
    /// Lazily built matcher on ProjectileMovement alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ProjectileMovement {
        get {
            if (_matcherProjectileMovement == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ProjectileMovement);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherProjectileMovement = matcher;
            }

            return _matcherProjectileMovement;
        }
    }

    /// <summary>
    /// Matches entities that carry QuestDetails. QuestID and QuestState are separate indices.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> QuestDetails {
        get {
            if (_matcherQuestDetails == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.QuestDetails);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherQuestDetails = matcher;
            }

            return _matcherQuestDetails;
        }
    }

    /// <summary>
    /// Single-index matcher for QuestID, cached after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> QuestID {
        get {
            if (_matcherQuestID == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.QuestID);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherQuestID = matcher;
            }

            return _matcherQuestID;
        }
    }

    /// <summary>
    /// Matches holders of QuestState. GameQuestStateListener is matched separately.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> QuestState {
        get {
            if (_matcherQuestState == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.QuestState);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherQuestState = matcher;
            }

            return _matcherQuestState;
        }
    }

    /// <summary>
    /// Tests for QueuedUIAction, which is distinct from CurrentUIAction and UIActionQueue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> QueuedUIAction {
        get {
            if (_matcherQueuedUIAction == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.QueuedUIAction);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherQueuedUIAction = matcher;
            }

            return _matcherQueuedUIAction;
        }
    }

    /// <summary>
    /// Cached all-of matcher for QuickTurn.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> QuickTurn {
        get {
            if (_matcherQuickTurn == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.QuickTurn);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherQuickTurn = matcher;
            }

            return _matcherQuickTurn;
        }
    }

    /// <summary>
    /// Matches entities with ReachableVia, built on first access.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ReachableVia {
        get {
            if (_matcherReachableVia == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ReachableVia);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherReachableVia = matcher;
            }

            return _matcherReachableVia;
        }
    }

    /// <summary>
    /// Tests for RoomCleared. Room and RoomPhase are not required.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RoomCleared {
        get {
            if (_matcherRoomCleared == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RoomCleared);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRoomCleared = matcher;
            }

            return _matcherRoomCleared;
        }
    }

    /// <summary>
    /// Matches every entity holding Room. Combine it through AllOf, for example AllOf(Room,
    /// RoomCleared), to require both components.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Room {
        get {
            if (_matcherRoom == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Room);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRoom = matcher;
            }

            return _matcherRoom;
        }
    }

    /// <summary>
    /// Single-component matcher for RoomPhase.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RoomPhase {
        get {
            if (_matcherRoomPhase == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RoomPhase);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRoomPhase = matcher;
            }

            return _matcherRoomPhase;
        }
    }

    /// <summary>
    /// Matches holders of RoomStats, independent of GameRoomStatsListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RoomStats {
        get {
            if (_matcherRoomStats == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RoomStats);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRoomStats = matcher;
            }

            return _matcherRoomStats;
        }
    }

    /// <summary>
    /// All-of matcher for Rotation. RotationListener is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Rotation {
        get {
            if (_matcherRotation == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Rotation);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRotation = matcher;
            }

            return _matcherRotation;
        }
    }

    /// <summary>
    /// Matches entities with RotationListener whether or not Rotation is present.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RotationListener {
        get {
            if (_matcherRotationListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RotationListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRotationListener = matcher;
            }

            return _matcherRotationListener;
        }
    }

    /// <summary>
    /// Cached single-index matcher for RunAccessibilityOptions.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RunAccessibilityOptions {
        get {
            if (_matcherRunAccessibilityOptions == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RunAccessibilityOptions);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRunAccessibilityOptions = matcher;
            }

            return _matcherRunAccessibilityOptions;
        }
    }

    /// <summary>
    /// Matches holders of RunDifficulty, stored in _matcherRunDifficulty.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RunDifficulty {
        get {
            if (_matcherRunDifficulty == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RunDifficulty);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRunDifficulty = matcher;
            }

            return _matcherRunDifficulty;
        }
    }

    /// <summary>
    /// Tests for RunLost alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> RunLost {
        get {
            if (_matcherRunLost == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.RunLost);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherRunLost = matcher;
            }

            return _matcherRunLost;
        }
    }

    /// <summary>
    /// Single-component matcher for Scale, separate from ScaleListener.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Scale {
        get {
            if (_matcherScale == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Scale);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherScale = matcher;
            }

            return _matcherScale;
        }
    }

    /// <summary>
    /// Matches entities that carry ScaleListener without requiring Scale.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> ScaleListener {
        get {
            if (_matcherScaleListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.ScaleListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherScaleListener = matcher;
            }

            return _matcherScaleListener;
        }
    }

    /// <summary>
    /// Matches holders of Sleeping. ImmunityToSleep is a different index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Sleeping {
        get {
            if (_matcherSleeping == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Sleeping);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSleeping = matcher;
            }

            return _matcherSleeping;
        }
    }

    /// <summary>
    /// Lazily built matcher over SoaringShieldReference.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SoaringShieldReference {
        get {
            if (_matcherSoaringShieldReference == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SoaringShieldReference);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSoaringShieldReference = matcher;
            }

            return _matcherSoaringShieldReference;
        }
    }

    /// <summary>
    /// Tests for SoundTrigger. SoundTriggerListener is matched separately.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SoundTrigger {
        get {
            if (_matcherSoundTrigger == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SoundTrigger);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSoundTrigger = matcher;
            }

            return _matcherSoundTrigger;
        }
    }

    /// <summary>
    /// Matches entities with SoundTriggerListener whether or not they also hold SoundTrigger.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SoundTriggerListener {
        get {
            if (_matcherSoundTriggerListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SoundTriggerListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSoundTriggerListener = matcher;
            }

            return _matcherSoundTriggerListener;
        }
    }

    /// <summary>
    /// Single-index matcher for SpellInteractable, distinct from CardInteractable.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SpellInteractable {
        get {
            if (_matcherSpellInteractable == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SpellInteractable);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSpellInteractable = matcher;
            }

            return _matcherSpellInteractable;
        }
    }

    /// <summary>
    /// Matches holders of SpentMoney, cached after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SpentMoney {
        get {
            if (_matcherSpentMoney == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SpentMoney);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSpentMoney = matcher;
            }

            return _matcherSpentMoney;
        }
    }

    /// <summary>
    /// All-of matcher for SpentWingedKey.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> SpentWingedKey {
        get {
            if (_matcherSpentWingedKey == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.SpentWingedKey);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherSpentWingedKey = matcher;
            }

            return _matcherSpentWingedKey;
        }
    }

    /// <summary>
    /// Tests for Stealth alone.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Stealth {
        get {
            if (_matcherStealth == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Stealth);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherStealth = matcher;
            }

            return _matcherStealth;
        }
    }

    /// <summary>
    /// Cached single-component matcher for StickyOffset.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> StickyOffset {
        get {
            if (_matcherStickyOffset == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.StickyOffset);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherStickyOffset = matcher;
            }

            return _matcherStickyOffset;
        }
    }

    /// <summary>
    /// Matches entities that carry TalkToNPC. TalkToQuestGiver is its own index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TalkToNPC {
        get {
            if (_matcherTalkToNPC == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TalkToNPC);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTalkToNPC = matcher;
            }

            return _matcherTalkToNPC;
        }
    }

    /// <summary>
    /// Single-index matcher for TalkToQuestGiver, independent of TalkToNPC.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TalkToQuestGiver {
        get {
            if (_matcherTalkToQuestGiver == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TalkToQuestGiver);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTalkToQuestGiver = matcher;
            }

            return _matcherTalkToQuestGiver;
        }
    }

    /// <summary>
    /// Matches holders of TelegraphedMove, built on first access.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TelegraphedMove {
        get {
            if (_matcherTelegraphedMove == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TelegraphedMove);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTelegraphedMove = matcher;
            }

            return _matcherTelegraphedMove;
        }
    }

    /// <summary>
    /// Tests for TeleportableLocation. TeleportCounter is a separate index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TeleportableLocation {
        get {
            if (_matcherTeleportableLocation == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TeleportableLocation);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTeleportableLocation = matcher;
            }

            return _matcherTeleportableLocation;
        }
    }

    /// <summary>
    /// Matches entities with TeleportCounter. GameTeleportCounterListener is matched separately.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TeleportCounter {
        get {
            if (_matcherTeleportCounter == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TeleportCounter);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTeleportCounter = matcher;
            }

            return _matcherTeleportCounter;
        }
    }

    /// <summary>
    /// Cached all-of matcher for Temporary.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Temporary {
        get {
            if (_matcherTemporary == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Temporary);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTemporary = matcher;
            }

            return _matcherTemporary;
        }
    }

    /// <summary>
    /// Single-component matcher for TrinketCounter.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> TrinketCounter {
        get {
            if (_matcherTrinketCounter == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.TrinketCounter);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTrinketCounter = matcher;
            }

            return _matcherTrinketCounter;
        }
    }

    /// <summary>
    /// Matches holders of Turn, whether or not GameTurnListener is present.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> Turn {
        get {
            if (_matcherTurn == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.Turn);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherTurn = matcher;
            }

            return _matcherTurn;
        }
    }

    /// <summary>
    /// Tests for UIActionQueue. UIActionQueueListener is a different index.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> UIActionQueue {
        get {
            if (_matcherUIActionQueue == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.UIActionQueue);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherUIActionQueue = matcher;
            }

            return _matcherUIActionQueue;
        }
    }

    /// <summary>
    /// Matches entities with UIActionQueueListener without requiring UIActionQueue.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> UIActionQueueListener {
        get {
            if (_matcherUIActionQueueListener == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.UIActionQueueListener);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherUIActionQueueListener = matcher;
            }

            return _matcherUIActionQueueListener;
        }
    }

    /// <summary>
    /// Single-index matcher for UIMouseHovered, cached after the first read.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> UIMouseHovered {
        get {
            if (_matcherUIMouseHovered == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.UIMouseHovered);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherUIMouseHovered = matcher;
            }

            return _matcherUIMouseHovered;
        }
    }

    /// <summary>
    /// Matches holders of UITouchPressed, stored in _matcherUITouchPressed.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> UITouchPressed {
        get {
            if (_matcherUITouchPressed == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.UITouchPressed);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherUITouchPressed = matcher;
            }

            return _matcherUITouchPressed;
        }
    }

    /// <summary>
    /// Last of the cached single-component matchers, over UndosLeft. The helpers below build
    /// composite matchers and do not cache them.
    /// </summary>
    public static Entitas.IMatcher<GameEntity> UndosLeft {
        get {
            if (_matcherUndosLeft == null) {
                var matcher = (Entitas.Matcher<GameEntity>)Entitas.Matcher<GameEntity>.AllOf(GameComponentsLookup.UndosLeft);
                matcher.componentNames = GameComponentsLookup.componentNames;
                _matcherUndosLeft = matcher;
            }

            return _matcherUndosLeft;
        }
    }

    /// <summary>
    /// Builds a matcher that needs every listed component index. Unlike the properties above, the
    /// result is not cached and this wrapper sets no componentNames, so each call gets a new
    /// matcher from Entitas. A repeated index adds no further requirement.
    /// </summary>
    public static Entitas.IAllOfMatcher<GameEntity> AllOf(params int[] indices) {
        return Entitas.Matcher<GameEntity>.AllOf(indices);
    }

    /// <summary>
    /// Combines the index requirements of the given matchers into one all-of matcher. For example,
    /// AllOf(GameMatcher.Hero, GameMatcher.Health) matches only entities that hold both Hero and
    /// Health. The result is built fresh on every call.
    /// </summary>
    public static Entitas.IAllOfMatcher<GameEntity> AllOf(params Entitas.IMatcher<GameEntity>[] matchers) {
        return Entitas.Matcher<GameEntity>.AllOf(matchers);
    }

    /// <summary>
    /// Builds a matcher that an entity satisfies by holding at least one of the listed indices. The
    /// returned IAnyOfMatcher can be narrowed further with NoneOf. Nothing is stored in the static
    /// fields.
    /// </summary>
    public static Entitas.IAnyOfMatcher<GameEntity> AnyOf(params int[] indices) {
        return Entitas.Matcher<GameEntity>.AnyOf(indices);
    }

    /// <summary>
    /// Matches entities that hold at least one component required by the given matchers. For
    /// example, AnyOf(GameMatcher.Hero, GameMatcher.Enemy) selects entities with Hero, Enemy or
    /// both. Like the other helpers, it bypasses the static cache.
    /// </summary>
    public static Entitas.IAnyOfMatcher<GameEntity> AnyOf(params Entitas.IMatcher<GameEntity>[] matchers) {
        return Entitas.Matcher<GameEntity>.AnyOf(matchers);
    }
}
