/*
 * Defines five goblin quest templates, each pairing an immutable Details record with a Behavior
 * that writes the card text, grants a reward or penalty and settles the outcome. A template
 * creates Open details on the current floor, and the state changes only by building new Details
 * through Complete, Fail or, for the prop count, Increase. Four behaviors attach an Interceptor
 * that watches finished actions and, while the quest card sits in the Quests area with Open
 * details, yields an activate, close-quest, delay and deactivate sequence.
 * ForceQuestStateCompletion settles a quest still Open at the check, after which OnSuccessfulCheck
 * or OnFailedCheck yields the matching actions.
 */
using System;
using Action;
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Base.Utils;
using System.Linq;
using Core.Action;

namespace CardStuff.Utils {

/// <summary>
/// Counting quest: destroying Threshold props on the target floor completes it, and
/// ForceQuestStateCompletion fails it when the count falls short.
/// </summary>
public class PropHaterQuestTemplate : GoblinQuestTemplate
{
    /// <summary>
    /// QUEST_ID is returned both by the template and by Details.QuestID, so details and template
    /// stay matched by this one string.
    /// </summary>
    public const string QUEST_ID = "propHater", ASSET_ID = "questIconPropHater";

    /// <summary>
    /// The static span feeds both the template's FloorSpan and the floor placeholder in the card
    /// text, so both use the same floor offset.
    /// </summary>
    public static int FloorSpanStatic => 1;
    protected override int FloorSpan => FloorSpanStatic;
    public static string QuestIDStatic => QUEST_ID;
    public override string QuestID => QuestIDStatic;

    protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs) {
        // Starts the count at 0 against a fixed threshold of 8 on the floor the run is currently
        // on.
        return new Details(QuestState.Open, drs.Floor, 0, 8);
    }

    /// <summary>
    /// Immutable snapshot of the quest; every change builds a new instance that the interceptor
    /// stores with ReplaceQuestDetails.
    /// </summary>
    public class Details : BaseQuestDetails
    {
        /// <summary>
        /// Current counts qualifying prop destructions and Threshold is the count that closes the
        /// quest as a success.
        /// </summary>
        public readonly int Current, Threshold;

        public Details(QuestState state, int startFloor, int current, int threshold) : base(state, startFloor) {
            Current = current;
            Threshold = threshold;
        }

        public override string QuestID => QUEST_ID;
        /// <summary>
        /// Complete and Fail keep the progress numbers, so only State differs from the previous
        /// snapshot.
        /// </summary>
        public override IQuestDetails Complete() {
            return new Details(QuestState.Completed, StartFloor, Current, Threshold);
        }

        public override IQuestDetails Fail() {
            return new Details(QuestState.Failed, StartFloor, Current, Threshold);
        }

        /// <summary>
        /// Adds one to Current while keeping State, StartFloor and Threshold; the caller decides
        /// whether the new count closes the quest.
        /// </summary>
        internal IQuestDetails Increase() {
            return new Details(State, StartFloor, Current + 1, Threshold);
        }
    }
    
    public class Behavior : GoblinQuestCardBehavior {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
            return "[b]Destroy {threshold} Props[/b] on [b]Floor {targetFloor}[/b]\n[b]({left} left)[/b]";
        }
        /// <summary>
        /// Yields the target-floor placeholder first, then the count values, or "X" for both when
        /// the card has no Details of this type.
        /// </summary>
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
            Details d = GetQuestDetails<Details>(card);
            
            if (d != null) {
                yield return ("threshold", d.Threshold);
                // The remaining count is clamped at zero, e.g. Threshold 8 and Current 3 shows 5
                // left, and a Current above 8 still shows 0.
                yield return ("left", Math.Max(0, d.Threshold - d.Current));
            } else {
                yield return ("threshold", "X");
                yield return ("left", "X");
            }
        }

        public override string QuestIcon => ASSET_ID;

        /// <summary>
        /// Lets shared quest code recognise details belonging to this template by their type alone.
        /// </summary>
        public override bool IsCorrespondingQuestDetails(IQuestDetails qd) {
            return qd is Details;
        }

        /// <summary>
        /// Each call returns a fresh Interceptor; it holds no fields, and all progress is kept in
        /// the card's quest details.
        /// </summary>
        protected override IActionInterceptor CreateActionInterceptor() {
            return new Interceptor();
        }

        public override IEnumerable<IActionData> OnSuccessfulCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context) {
            // Only the first safe reward location is taken, for the single emerald card created
            // below.
            BoardLocation[] bls = SafeRewardBoardLocations().Take(1).ToArray();

            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald50", 0, null),
                bls[0], true, false);
        }

        /// <summary>
        /// The penalty depends on current health: a hero at 7 health is hurt for 6, while one at 6
        /// or less loses 6 max health instead of being hurt.
        /// </summary>
        public override IEnumerable<IActionData> OnFailedCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context) {
            if (hero.health.value > 6) {
                yield return new HurtTargetAction(hero.iD.value, 6, HurtSource.Enemy);
                yield return new DelayAction(30);
            } else {
                yield return new DecreaseMaxHealthTargetAction(hero.iD.value, 6);
                yield return new DelayAction(30);
            }
        }

        public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context) {
            // Only a quest already marked COMPLETE by reaching Threshold succeeds; one still
            // Open at the forced check fails, so falling short of the count means failure.
            return (qd.State == QuestState.Completed) ? QuestState.Completed : QuestState.Failed;
        }

        public class Interceptor : IActionInterceptor {
            /// <summary>
            /// Prefilter narrows the actions passed to OnEndAction to card-destroyed notifications,
            /// which carry the card type and destroy reason read below.
            /// </summary>
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                return a is AfterCardDestroyedPlaceholderAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                AfterCardDestroyedPlaceholderAction ach = a as AfterCardDestroyedPlaceholderAction;
                // The cast repeats the Prefilter test, so any other action passed in produces no
                // actions.
                if (ach == null) yield break;
                if (ach.cardType != CardType.Prop) yield break;
                // Props removed at the end of the room are not counted toward the quest.
                if (ach.reason == DestroyCardReason.EndOfRoom) yield break;

                // The interceptor also runs for the quest card outside the quest area, so progress
                // is only tracked while the card sits in CardArea.Quests.
                if (!self.hasCardArea || self.cardArea.Area != CardArea.Quests) yield break;

                Details qd = GetQuestDetails<Details>(self);
                if (qd == null) yield break;
                // Only Open quests count progress, so destructions after the quest has been
                // completed or failed never change Current.
                if (qd.State != QuestState.Open) yield break;

                // The card is activated before its details change and deactivated after the delay,
                // bracketing the visible update.
                yield return new ActivateCardAction(self.iD.value);

                // Increase returns IQuestDetails, so the cast restores access to Current and
                // Threshold for the check below.
                Details badd = qd.Increase() as Details;
                // The new snapshot must be stored before the threshold check so that
                // TryCloseQuestAction, and any later destruction, read the updated count.
                self.ReplaceQuestDetails(badd);

                // Reaching Threshold closes the quest as a success right away. Example: with
                // Threshold 8, the eighth non-silent prop destruction moves Current from 7 to 8
                // and closes it; later destructions are ignored once the state leaves Open.
                if (badd.Current >= badd.Threshold) {
                    yield return new TryCloseQuestAction(badd.QuestID, true);
                }
                
                yield return new DelayAction(30);
                yield return new DeactivateCardAction(self.iD.value);
            }
        }
    }
}

/// <summary>
/// Avoidance quest: collecting gold while enemies are on the board fails it, and it otherwise
/// passes at the forced check.
/// </summary>
public class AbstinenceQuestTemplate : GoblinQuestTemplate
{
    public const string QUEST_ID = "abstinence", ASSET_ID = "questIconAbstinence";

    public static int FloorSpanStatic => 1;
    protected override int FloorSpan => FloorSpanStatic;
    public static string QuestIDStatic => QUEST_ID;
    public override string QuestID => QuestIDStatic;

    protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs) {
        // Holds no counter, so the details carry only state and start floor.
        return new Details(QuestState.Open, drs.Floor);
    }

    public class Details : BaseQuestDetails
    {
        public Details(QuestState state, int startFloor) : base(state, startFloor) { }
        public override string QuestID => QUEST_ID;
        public override IQuestDetails Complete() {
            return new Details(QuestState.Completed, StartFloor);
        }

        public override IQuestDetails Fail() {
            return new Details(QuestState.Failed, StartFloor);
        }
    }
    
    /// <summary>
    /// Success and failure are both driven by State alone, which the interceptor moves to failure
    /// on a forbidden collection.
    /// </summary>
    public class Behavior : GoblinQuestCardBehavior {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
            return "Do [b]not collect Emeralds[/b] on [b]Floor {targetFloor}[/b] while there are Monsters in the room";
        }
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
        }

        public override string QuestIcon => ASSET_ID;

        public override bool IsCorrespondingQuestDetails(IQuestDetails qd) {
            return qd is Details;
        }

        protected override IActionInterceptor CreateActionInterceptor() {
            return new Interceptor();
        }

        public override IEnumerable<IActionData> OnSuccessfulCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context) {
            // Two safe locations are taken, one for each emerald card yielded below.
            BoardLocation[] locations = SafeRewardBoardLocations().Take(2).ToArray();

            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20", 0, null),
                locations[0], true, false);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20", 0, null),
                locations[1], true, false);
        }

        public override IEnumerable<IActionData> OnFailedCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context) {
            // The failure penalty is a flat gold loss of 50, independent of the hero entity passed
            // in.
            yield return new LoseGoldAction(50);
        }

        public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context) {
            // This quest passes by default: anything not explicitly FAILED, including a still
            // Open state, counts as COMPLETE at the forced check.
            return (qd.State == QuestState.Failed) ? QuestState.Failed : QuestState.Completed;
        }

        public class Interceptor : IActionInterceptor {
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                // Only gold collection actions reach OnEndAction for this quest.
                return a is CollectGoldAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                if (a is CollectGoldAction) {
                    // Progress is judged only while the quest card is in the Quests area and the
                    // details exist and are still Open.
                    if (!self.hasCardArea || self.cardArea.Area != CardArea.Quests) yield break;

                    Details qd = GetQuestDetails<Details>(self);
                    if (qd == null) yield break;
                    if (qd.State != QuestState.Open) yield break;

                    // Collecting gold with no enemy cards on the board is allowed, so the quest
                    // stays Open in that case.
                    if (!context.GameOrSimContext._GetEnemyCardsOnBoard(false).Any()) {
                        yield break;
                    }

                    yield return new ActivateCardAction(self.iD.value);
                    // The false flag, in contrast to the true flag passed when the prop count is
                    // reached, closes this quest as a failure.
                    yield return new TryCloseQuestAction(qd.QuestID, false);
                    yield return new DelayAction(30);
                    yield return new DeactivateCardAction(self.iD.value);
                }
            }
        }
    }
}

/// <summary>
/// Possession quest spanning two floors: the key count at the forced check decides it, without an
/// interceptor override in this template.
/// </summary>
public class KeyhoarderQuestTemplate : GoblinQuestTemplate
{
    public const string QUEST_ID = "keyhoarder", ASSET_ID = "questIconKeyhoarder";

    /// <summary>
    /// With a span of 2 the card text names a target floor further ahead than the one-floor quests.
    /// </summary>
    public static int FloorSpanStatic => 2;
    protected override int FloorSpan => FloorSpanStatic;
    public static string QuestIDStatic => QUEST_ID;
    public override string QuestID => QuestIDStatic;

    protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs) {
        // The requirement grows with keys already held but is never below 3: 0 or 1 keys give 3,
        // and 4 keys give 6.
        return new Details(QuestState.Open, drs.Floor, Math.Max(drs.Keys + 2, 3));
    }

    public class Details : BaseQuestDetails
    {
        /// <summary>
        /// Required is fixed when the quest is created and copied unchanged into completed and
        /// failed snapshots.
        /// </summary>
        public readonly int Required;
        public Details(QuestState state, int startFloor, int required) : base(state, startFloor) {
            Required = required;
        }
        public override string QuestID => QUEST_ID;
        public override IQuestDetails Complete() {
            return new Details(QuestState.Completed, StartFloor, Required);
        }

        public override IQuestDetails Fail() {
            return new Details(QuestState.Failed, StartFloor, Required);
        }
    }
    
    public class Behavior : GoblinQuestCardBehavior {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
            return "[b]Possess {num} Small Keys[/b] after [b]Floor {targetFloor}[/b]";
        }
        /// <summary>
        /// Shows the fixed Required value, or "X" when the card holds no Details of this type.
        /// </summary>
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
            Details d = GetQuestDetails<Details>(card);
            if (d != null) {
                yield return ("num", d.Required);
            } else {
                yield return ("num", "X");
            }
        }

        public override string QuestIcon => ASSET_ID;

        public override bool IsCorrespondingQuestDetails(IQuestDetails qd) {
            return qd is Details;
        }

        public override IEnumerable<IActionData> OnSuccessfulCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context) {
            // Two safe locations receive the two fountain cards, in the order yielded.
            BoardLocation[] locations = SafeRewardBoardLocations().Take(2).ToArray();

            yield return new CreateCardAtBoardLocationAction(new CardDataID("fountainOfHealth", 0, null),
                locations[0], true, false);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("fountainOfVitality", 0, null),
                locations[1], true, false);
        }

        public override IEnumerable<IActionData> OnFailedCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context) {
            yield return new LoseGoldAction(100);
        }

        public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context) {
            // States already settled are kept; only an Open quest is judged by the key count
            // at check time.
            if (qd.State != QuestState.Open) return qd.State;
            Details d = qd as Details;
            // Success needs matching Details and a collected-keys entity; if either is missing the
            // quest fails, and a count equal to Required passes.
            if (d != null && context.CollectedKeysEntity != null && context.CollectedKeysEntity.collectedKeys.value >= d.Required) {
                return QuestState.Completed;
            }
            return QuestState.Failed;
        }
    }
}

/// <summary>
/// Avoidance quest: any health loss of the hero fails it, and it otherwise passes at the forced
/// check.
/// </summary>
public class UntouchedQuestTemplate : GoblinQuestTemplate
{
    public const string QUEST_ID = "untouched", ASSET_ID = "questIconUntouched";

    public static int FloorSpanStatic => 1;
    protected override int FloorSpan => FloorSpanStatic;
    public static string QuestIDStatic => QUEST_ID;
    public override string QuestID => QuestIDStatic;

    protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs) {
        return new Details(QuestState.Open, drs.Floor);
    }

    public class Details : BaseQuestDetails
    {
        public Details(QuestState state, int startFloor) : base(state, startFloor) { }
        public override string QuestID => QUEST_ID;
        public override IQuestDetails Complete() {
            return new Details(QuestState.Completed, StartFloor);
        }

        public override IQuestDetails Fail() {
            return new Details(QuestState.Failed, StartFloor);
        }
    }
    
    public class Behavior : GoblinQuestCardBehavior {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
            return "Do [b]not lose HP[/b] on [b]Floor {targetFloor}[/b]";
        }
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
        }

        public override string QuestIcon => ASSET_ID;

        public override bool IsCorrespondingQuestDetails(IQuestDetails qd) {
            return qd is Details;
        }

        protected override IActionInterceptor CreateActionInterceptor() {
            return new Interceptor();
        }

        public override IEnumerable<IActionData> OnSuccessfulCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context) {
            // Two safe locations are taken, the first for the emerald and the second for the loot
            // card.
            BoardLocation[] locations = SafeRewardBoardLocations().Take(2).ToArray();

            yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20", 0, null),
                locations[0], true, false);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("unidentifiedLoot", 0, null),
                locations[1], true, false);
        }

        public override IEnumerable<IActionData> OnFailedCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context) {
            yield return new LoseGoldAction(50);
        }

        /// <summary>
        /// Anything not already Failed, including a quest still Open, counts as Completed at the
        /// forced check.
        /// </summary>
        public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context) {
            return (qd.State == QuestState.Failed) ? QuestState.Failed : QuestState.Completed;
        }

        public class Interceptor : IActionInterceptor {
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                // Only health changes reach OnEndAction, and which entity they affect is checked
                // there.
                return a is ModifyHealthAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                ModifyHealthAction mha = a as ModifyHealthAction;
                if (mha != null) {
                    // Healing and zero-size changes are ignored; only a negative change counts as
                    // losing health.
                    if (mha.d >= 0) yield break;
                    IGameOrSimEntity hero = context.GameOrSimContext.HeroEntity;
                    if (hero == null) yield break;
                    // Health changes to entities other than the hero, such as monsters, do not
                    // affect the quest.
                    if (mha.entityID != hero.iD.value) yield break;

                    if (!self.hasCardArea || self.cardArea.Area != CardArea.Quests) yield break;

                    Details qd = GetQuestDetails<Details>(self);
                    if (qd == null) yield break;
                    if (qd.State != QuestState.Open) yield break;

                    yield return new ActivateCardAction(self.iD.value);
                    // The false flag closes the quest as a failure on the first qualifying health
                    // loss; later losses find it no longer Open.
                    yield return new TryCloseQuestAction(qd.QuestID, false);
                    yield return new DelayAction(30);
                    yield return new DeactivateCardAction(self.iD.value);
                }
            }
        }
    }
}

/// <summary>
/// Avoidance quest limited to the first room: defeating a monster there fails it, and it otherwise
/// passes at the forced check.
/// </summary>
public class UnfinisherQuestTemplate : GoblinQuestTemplate
{
    public const string QUEST_ID = "unfinisher", ASSET_ID = "questIconUnfinisher";
    public static int FloorSpanStatic => 1;
    protected override int FloorSpan => FloorSpanStatic;
    public static string QuestIDStatic => QUEST_ID;
    public override string QuestID => QuestIDStatic;

    protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs) {
        return new Details(QuestState.Open, drs.Floor);
    }

    public class Details : BaseQuestDetails
    {
        public Details(QuestState state, int startFloor) : base(state, startFloor) { }
        public override string QuestID => QUEST_ID;
        public override IQuestDetails Complete() {
            return new Details(QuestState.Completed, StartFloor);
        }

        public override IQuestDetails Fail() {
            return new Details(QuestState.Failed, StartFloor);
        }
    }
    
    public class Behavior : GoblinQuestCardBehavior {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
            return "Do [b]not defeat any Monsters[/b] in first room of [b]Floor {targetFloor}[/b]";
        }
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) {
            yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
        }

        public override string QuestIcon => ASSET_ID;

        public override bool IsCorrespondingQuestDetails(IQuestDetails qd) {
            return qd is Details;
        }

        protected override IActionInterceptor CreateActionInterceptor() {
            return new Interceptor();
        }

        public override IEnumerable<IActionData> OnSuccessfulCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context) {
            // Two safe locations are taken, the first for the fountain and the second for the loot
            // card.
            BoardLocation[] locations = SafeRewardBoardLocations().Take(2).ToArray();

            yield return new CreateCardAtBoardLocationAction(new CardDataID("fountainOfVitality", 0, null),
                locations[0], true, false);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("unidentifiedLoot", 0, null),
                locations[1], true, false);
        }

        public override IEnumerable<IActionData> OnFailedCheck(
            IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context) {
            yield return new LoseGoldAction(50);
        }

        /// <summary>
        /// Like the other avoidance quests, only an explicit failure by the interceptor makes this
        /// quest fail at the check.
        /// </summary>
        public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context) {
            return (qd.State == QuestState.Failed) ? QuestState.Failed : QuestState.Completed;
        }

        public class Interceptor : IActionInterceptor {
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                // Card-destroyed notifications are filtered here, and monster type and room are
                // checked in OnEndAction.
                return a is AfterCardDestroyedPlaceholderAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) {
                AfterCardDestroyedPlaceholderAction ach = a as AfterCardDestroyedPlaceholderAction;
                if (ach != null) {
                    // Destructions outside the first room never affect the quest, so it can only
                    // fail while IsFirstRoom holds.
                    if (!context.GameOrSimContext.IsFirstRoom) yield break;
                    // Props and other non-monster cards destroyed in the first room are ignored.
                    if (ach.cardType != CardType.Monster) yield break;

                    if (!self.hasCardArea || self.cardArea.Area != CardArea.Quests) yield break;

                    Details qd = GetQuestDetails<Details>(self);
                    if (qd == null) yield break;
                    if (qd.State != QuestState.Open) yield break;

                    yield return new ActivateCardAction(self.iD.value);
                    // The false flag closes the quest as a failure on the first monster destroyed
                    // in the first room while it is Open.
                    yield return new TryCloseQuestAction(qd.QuestID, false);
                    yield return new DelayAction(30);
                    yield return new DeactivateCardAction(self.iD.value);
                }
            }
        }
    }
}

}
