/*
 * Holds progress state as a snapshot of readonly references: unlocked and beaten targets per hero
 * class, unlocked heroes, selections, highscores, streaks, card and hero levels, string flags,
 * completed level ids and vetoed cards. Every changing method builds a new MetaSaveStateV10
 * through the one constructor, passing an updated collection for the concern it touches and the
 * existing references for the rest, so old and new snapshots share the unchanged collections.
 * Private helpers encode composite keys into strings, and each reader must use the same encoding
 * as its writer. AddBeatTarget and RemoveBeatTarget rebuild UnlockedTargets from the beaten
 * targets through CalculateUnlockedTargetsFromBeatens, and Merge combines two snapshots field by
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Base;
using CardStuff.Base.Card;
using CardStuff.Utils;

namespace CardStuff.Service {
    /// <summary>
    /// Snapshot of state with no setters; callers hold on to the instance returned by each Add,
    /// Remove, Set or Update method, because the receiver keeps its previous references.
    /// </summary>
    public class MetaSaveStateV10 {
        /// <summary>
        /// Hero class to the target names currently open for that hero; rebuilt wholesale by
        /// CalculateUnlockedTargetsFromBeatens whenever beaten targets change.
        /// </summary>
        public readonly IDictionary<string, string[]> UnlockedTargets;
        /// <summary>
        /// Hero class to beaten entries encoded by EncodeBeatTarget, so each entry is target name
        /// plus difficulty, e.g. "paltryTower0".
        /// </summary>
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        /// <summary>
        /// Hero class to chosen deck id; a hero with no entry gets the caller's fallback in
        /// GetSelectedStartingDeck.
        /// </summary>
        public readonly IDictionary<string, string> SelectedStartingDecks;
        /// <summary>
        /// Flat list of string flags for cutscenes, unlocked decks and purchases; the writers in
        /// this class keep each flag at most once.
        /// </summary>
        public readonly string[] MiscTriggers;
        /// <summary>
        /// Keyed by EncodeHighscoreKey; Streaks uses the same key format in its own dictionary.
        /// </summary>
        public readonly IDictionary<string, int> Highscores;
        public readonly IDictionary<string, int> Streaks;
        /// <summary>
        /// Holds two kinds of entry: card levels under "{heroClass}_{BaseID}" keys from
        /// CardLevelKey, and hero XP levels under the bare hero class.
        /// </summary>
        public readonly IDictionary<string, int> CardLevels;
        public readonly string FauxUserID;
        public readonly string FauxUsername;
        /// <summary>
        /// Passed through unchanged by every method here, including Merge, which keeps this
        /// instance's value.
        /// </summary>
        public readonly IDictionary<string, int> MiscDictionary;
        /// <summary>
        /// Ids of completed levels; AddCompletedLevel and Merge both rebuild it as a set, so
        /// repeated ids collapse.
        /// </summary>
        public readonly ISet<Guid> CompletedLevels;

        /// <summary>
        /// Hero class to card BaseID strings; only the BaseID of a CardDataID is stored, so other
        /// parts of the id are not kept.
        /// </summary>
        public readonly IDictionary<string, string[]> VetoedCards;

        /// <summary>
        /// Stores each argument as given, with no copies and no null checks; the methods below rely
        /// on this to share unchanged collections between snapshots.
        /// </summary>
        public MetaSaveStateV10(
            IDictionary<string, string[]> unlockedTargets,
            IDictionary<string, string[]> beatTargets,
            string[] unlockedHeroes,
            string selectedHero,
            string selectedTargetID,
            IDictionary<string, string> selectedStartingDecks,
            string[] miscTriggers,
            IDictionary<string, int> highscores,
            IDictionary<string, int> streaks,
            IDictionary<string, int> cardLevels,
            string fauxUserID,
            string fauxUsername,
            IDictionary<string, int> miscDictionary,
            ISet<Guid> completedLevels,
            IDictionary<string, string[]> vetoedCards
        ) {
            UnlockedTargets = unlockedTargets;
            BeatTargets = beatTargets;
            UnlockedHeroes = unlockedHeroes;
            SelectedHero = selectedHero;
            SelectedTargetID = selectedTargetID;
            SelectedStartingDecks = selectedStartingDecks;
            MiscTriggers = miscTriggers;
            Highscores = highscores;
            Streaks = streaks;
            CardLevels = cardLevels;
            FauxUserID = fauxUserID;
            FauxUsername = fauxUsername;
            MiscDictionary = miscDictionary;
            CompletedLevels = completedLevels;
            VetoedCards = vetoedCards;
        }

        /// <summary>
        /// Joins name and difficulty with no separator: ("gatheringTower", 2) becomes
        /// "gatheringTower2". IsBeat, AddBeatTarget, RemoveBeatTarget and the unlock rules all go
        /// through this, so they agree on the format.
        /// </summary>
        private string EncodeBeatTarget(
            string targetName,
            int difficulty
        ) {
            return $"{targetName}{difficulty}";
        }

        /// <summary>
        /// The ContainsKey check comes first so that a hero with no beaten list returns false
        /// instead of the indexer throwing KeyNotFoundException.
        /// </summary>
        public bool IsBeat(string heroClass, string name, int difficulty) {
            return BeatTargets.ContainsKey(heroClass)
                && BeatTargets[heroClass].Contains(EncodeBeatTarget(name, difficulty));
        }

        /// <summary>
        /// Records a beat and returns a snapshot whose UnlockedTargets is recalculated from the new
        /// beaten map, so the unlocks always match the rules for the current beats.
        /// </summary>
        public MetaSaveStateV10 AddBeatTarget(
            string heroClass,
            string name,
            int difficulty
        ) {
            var updatedBeatens = SaveStateUtils.AddOrUpdate(
                BeatTargets,
                heroClass,
                EncodeBeatTarget(name, difficulty)
            );
            // Recalculation starts from an empty map, so any unlocked target that the rules do not
            // produce, for example one added outside those rules, is dropped here.
            var updatedUnlocks = CalculateUnlockedTargetsFromBeatens(updatedBeatens);
            return new MetaSaveStateV10(
                updatedUnlocks,
                updatedBeatens,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Mirror of AddBeatTarget: removing a beat can close targets again, since unlocks are
        /// recomputed from the reduced map; removing the difficulty-0 paltryTower beat of a knight
        /// drops that knight's gatheringTower unlock.
        /// </summary>
        public MetaSaveStateV10 RemoveBeatTarget(
            string heroClass,
            string name,
            int difficulty
        ) {
            var updatedBeatens = SaveStateUtils.Remove(
                BeatTargets,
                heroClass,
                EncodeBeatTarget(name, difficulty)
            );
            var updatedUnlocks = CalculateUnlockedTargetsFromBeatens(updatedBeatens);
            return new MetaSaveStateV10(
                updatedUnlocks,
                updatedBeatens,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Removes one name from one hero's unlocked list without touching BeatTargets, so the next
        /// AddBeatTarget, RemoveBeatTarget or ForceRecalculateUnlockTargets puts it back if the
        /// rules still grant it.
        /// </summary>
        public MetaSaveStateV10 _RemoveUnlockedTarget(
            string heroClass,
            string name
        ) {
            return new MetaSaveStateV10(
                SaveStateUtils.Remove(UnlockedTargets, heroClass, name),
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Rebuilds unlocks from the stored beats without changing them; because the rules consult
        /// UnlockUtils.IsFullVersion at call time, the result can differ from the stored
        /// UnlockedTargets when that answer has changed since the last rebuild.
        /// </summary>
        public MetaSaveStateV10 ForceRecalculateUnlockTargets() {
            var updatedUnlocked = CalculateUnlockedTargetsFromBeatens(BeatTargets);
            return new MetaSaveStateV10(
                updatedUnlocked,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Concat then Distinct keeps the existing order and appends the hero at the end only if it
        /// is new; Distinct also collapses any duplicates already in the array.
        /// </summary>
        public MetaSaveStateV10 AddUnlockedHero(string heroClass) {
            var merged = UnlockedHeroes.Concat(new[] { heroClass });
            var distinct = merged.Distinct();
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                distinct.ToArray(),
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        public MetaSaveStateV10 RemoveUnlockedHero(string heroClass) {
            // Enumerable.Except is set-based: it removes every occurrence of the hero and also
            // yields the remaining heroes without duplicates.
            var removed = UnlockedHeroes.Except(new[] { heroClass });
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                removed.ToArray(),
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Sets the selection without checking that the hero is in UnlockedHeroes.
        /// </summary>
        public MetaSaveStateV10 SetSelectedHero(string heroClass) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                heroClass,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Stores the id as given; no check against UnlockedTargets is made.
        /// </summary>
        public MetaSaveStateV10 SetSelectedTargetID(string id) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                id,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Key layout is name, difficulty, underscore, hero: ("paltryTower", "knight", 2) gives
        /// "paltryTower2_knight". Used for both Highscores and Streaks.
        /// </summary>
        private string EncodeHighscoreKey(
            string targetName,
            string heroClass,
            int difficulty
        ) {
            return $"{targetName}{difficulty}_{heroClass}";
        }

        public int GetHighscore(
            string targetID,
            string heroClass,
            int difficulty
        ) {
            var key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // A combination that was never recorded reads as 0.
            return Highscores.GetOr(key, 0);
        }

        /// <summary>
        /// Keeps the best score only: with a stored 120, a score of 90 leaves 120 and a score of
        /// 150 stores 150; a missing key takes the score as is.
        /// </summary>
        public MetaSaveStateV10 UpdateHighscore(
            string targetID,
            string heroClass,
            int difficulty,
            int score
        ) {
            var key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            var updatedHighscores = Highscores.AddOrUpdate(
                key,
                () => score,
                previous => Math.Max(previous, score)
            );
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                updatedHighscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Missing keys read as 0, matching the value ResetStreak writes.
        /// </summary>
        public int GetStreak(
            string targetID,
            string heroClass,
            int difficulty
        ) {
            var key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            return Streaks.GetOr(key, 0);
        }

        /// <summary>
        /// Starts a missing streak at 1 and otherwise adds 1, e.g. 3 becomes 4.
        /// </summary>
        public MetaSaveStateV10 AddStreak(
            string targetID,
            string heroClass,
            int difficulty
        ) {
            var key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            var updatedStreaks = Streaks.AddOrUpdate(
                key,
                () => 1,
                previous => previous + 1
            );
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                updatedStreaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }
        /// <summary>
        /// Both factories return 0, so the key ends up present with value 0 whether or not it
        /// existed before.
        /// </summary>
        public MetaSaveStateV10 ResetStreak(
            string targetID,
            string heroClass,
            int difficulty
        ) {
            var key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            var updatedStreaks = Streaks.AddOrUpdate(
                key,
                () => 0,
                previous => 0
            );
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                updatedStreaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }
    
        /// <summary>
        /// Unlocked decks are kept as MiscTriggers flags under this prefix, so "unlockedDeck_"
        /// followed by the deck id must stay in step between IsDeckUnlocked and AddUnlockedDeck.
        /// </summary>
        private string EncodeUnlockedDeck(string deckID) {
            return "unlockedDeck_" + deckID;
        }

        public bool IsDeckUnlocked(string deckID) {
            return MiscTriggers.Contains(EncodeUnlockedDeck(deckID));
        }

        /// <summary>
        /// Each Played... reader checks the exact flag string that its matching Add... writer
        /// stores; changing one string without the other makes the cutscene read as unplayed.
        /// </summary>
        public bool PlayedQuartermasterIntroCutscene() {
            return MiscTriggers.Contains("quartermasterIntro");
        }

        public MetaSaveStateV10 AddPlayedQuartermasterIntroCutscene() {
            return AddMiscTrigger("quartermasterIntro");
        }

        /// <summary>
        /// Flag is per hero, "kingDestone_" plus the hero class; the interpolated form here and the
        /// concatenation in the writer give the same string.
        /// </summary>
        public bool PlayedKingDestoneCutscene(
            string heroClass
        ) {
            return MiscTriggers.Contains($"kingDestone_{heroClass}");
        }

        public MetaSaveStateV10 AddPlayedKingDestoneCutscene(
            string heroClass
        ) {
            return AddMiscTrigger("kingDestone_" + heroClass);
        }

        /// <summary>
        /// Per-hero flag "darkTowerIntro_" plus hero class, written by AddPlayedDarkTowerCutscene.
        /// </summary>
        public bool PlayedDarkTowerIntroCutscene(
            string heroClass
        ) {
            return MiscTriggers.Contains($"darkTowerIntro_{heroClass}");
        }

        public MetaSaveStateV10 AddPlayedDarkTowerCutscene(
            string heroClass
        ) {
            return AddMiscTrigger("darkTowerIntro_" + heroClass);
        }

        public bool PlayedTaxCollectorIntroCutscene() {
            return MiscTriggers.Contains($"taxCollectorIntro");
        }

        public MetaSaveStateV10 AddPlayedTaxCollectorIntroCutscene() {
            return AddMiscTrigger("taxCollectorIntro");
        }

        /// <summary>
        /// Purchase state is a flag of "tempCacheIAP_" plus the product id; its presence means
        /// bought.
        /// </summary>
        public bool TempCacheIAPBought(string productID) {
            return MiscTriggers.Contains($"tempCacheIAP_{productID}");
        }

        /// <summary>
        /// true adds the flag and false removes it, so the flag stays in step with the bought
        /// argument.
        /// </summary>
        public MetaSaveStateV10 SetTempCacheIAPBought(
            string productID,
            bool bought
        ) {
            var trigger = $"tempCacheIAP_{productID}";
            return bought 
                ? AddMiscTrigger(trigger)
                : RemoveMiscTrigger(trigger);
        }

        public MetaSaveStateV10 AddUnlockedDeck(string deckID) {
            return AddMiscTrigger(EncodeUnlockedDeck(deckID));
        }
    
        /// <summary>
        /// Append then Distinct means adding an existing flag yields the same set of flags, with
        /// the order of the earlier entries kept.
        /// </summary>
        public MetaSaveStateV10 AddMiscTrigger(string trigger) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers.Append(trigger).Distinct().ToArray(),
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Distinct after the removal leaves at most one copy of each remaining flag in the new
        /// array.
        /// </summary>
        public MetaSaveStateV10 RemoveMiscTrigger(string trigger) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers
                  .WithoutFirst(t => t == trigger)
                  .Distinct()
                  .ToArray(),
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
      );
        }

        /// <summary>
        /// Combines hero and card base id, e.g. hero "knight" with BaseID "B" gives "knight_B";
        /// only BaseID is used, so ids that differ in other parts share one level.
        /// </summary>
        private string CardLevelKey(CardDataID cardID, string heroClass) {
            return $"{heroClass}_{cardID.BaseID}";
        }

        /// <summary>
        /// Returns -1 for a card with no entry, unlike GetHeroXPLevel, which defaults to 0 from the
        /// same dictionary.
        /// </summary>
        public int GetCardLevel(CardDataID cardID, string heroClass) {
            var key = CardLevelKey(cardID, heroClass);
            return CardLevels.TryGetValue(key, out var value) ? value : -1;
        }

        /// <summary>
        /// Raises each listed card to at least the given level and never lowers one: with level 2,
        /// a stored 3 stays 3, a stored 1 becomes 2 and a missing card is set to 2. An empty
        /// sequence yields a snapshot with an equal copy of the levels.
        /// </summary>
        public MetaSaveStateV10 EnsureCardLevel(
            IEnumerable<CardDataID> seenCardIDs,
            string heroClass,
            int level
        ) {
            // ToDictionary makes a new Dictionary, so the in-place updates below change only the
            // copy and leave this snapshot's CardLevels as it was.
            var copiedLevels = CardLevels.ToDictionary(kv => kv.Key, kv => kv.Value);
            foreach (var cardID in seenCardIDs) {
                var levelKey = CardLevelKey(cardID, heroClass);
                copiedLevels.AddOrUpdateInPlace(
                    levelKey,
                    () => level,
                    previousLevel => Math.Max(previousLevel, level)
                );
            }
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                copiedLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// A missing card starts at by rather than at the -1 that GetCardLevel reports, so by = 1
        /// gives 1; a stored 2 with by = 1 gives 3. A negative by lowers the level with no lower
        /// bound.
        /// </summary>
        public MetaSaveStateV10 IncreaseCardLevel(
            CardDataID cardID,
            string heroClass,
            int by
        ) {
            // Copied first for the same reason as in EnsureCardLevel: AddOrUpdateInPlace writes
            // into the dictionary it is called on.
            var copiedLevels = CardLevels.ToDictionary(kv => kv.Key, kv => kv.Value);
            var levelKey = CardLevelKey(cardID, heroClass);
            copiedLevels.AddOrUpdateInPlace(
                levelKey,
                () => by,
                previousLevel => previousLevel + by
            );
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                copiedLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Hero XP lives in CardLevels under the bare hero class, e.g. "knight", alongside card
        /// keys such as "knight_B"; a missing hero starts at amount, otherwise amount is added.
        /// </summary>
        public MetaSaveStateV10 AddToHeroXPLevel(
            string heroClass,
            int amount
        ) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels
                  .AddOrUpdate(heroClass, () => amount, cur => cur + amount)
                  .ToDictionary(kv => kv.Key, kv => kv.Value),
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Raises the hero level to at least level and never lowers it: with a stored 4, level 3
        /// keeps 4 and level 6 stores 6.
        /// </summary>
        public MetaSaveStateV10 EnsureHeroXPLevel(
            string heroClass,
            int level
        ) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels
                  .AddOrUpdate(
                      heroClass,
                      () => level,
                      cur => Math.Max(cur, level)
                  )
                  .ToDictionary(kv => kv.Key, kv => kv.Value),
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Reads the bare hero-class key in CardLevels, returning 0 if the hero has no XP entry.
        /// </summary>
        public int GetHeroXPLevel(string heroClass) {
            return CardLevels.GetOr(heroClass, 0);
        }

        /// <summary>
        /// Returns the caller's fallback when no deck was stored for the hero.
        /// </summary>
        public string GetSelectedStartingDeck(string heroClass, string fallback) {
            return SelectedStartingDecks.GetOr(heroClass, fallback);
        }

        public MetaSaveStateV10 SetStartingDeck(
            string heroClass,
            string deckID
        ) {
            // Copied so that the indexer write below replaces or adds the hero's deck in the new
            // snapshot only.
            var copiedSelectedStartingDecks = SelectedStartingDecks
                .ToDictionary(kv => kv.Key, kv => kv.Value);
            copiedSelectedStartingDecks[heroClass] = deckID;
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                copiedSelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Builds the unlock map from nothing, using only difficulty-0 beats: a knight with
        /// "paltryTower1" but no "paltryTower0" does not get gatheringTower. Each rule reassigns
        /// result from the returned dictionary, and UnlockUtils.IsFullVersion is asked afresh at
        /// each gate, so mage entries and every tower from cemetery on appear only when it returns
        /// true.
        /// </summary>
        private IDictionary<string, string[]> CalculateUnlockedTargetsFromBeatens(
            IDictionary<string, string[]> newBeatens
        ) {
            IDictionary<string, string[]> result = new Dictionary<string, string[]>();

            // Starting levels.
            result = SaveStateUtils.AddOrUpdate(result, "knight", "paltryTower");
            // knight and rogue always receive paltryTower; the mage gets it only in the full
            // version.
            result = SaveStateUtils.AddOrUpdate(result, "rogue", "paltryTower");
            if (UnlockUtils.IsFullVersion()) {
                result = SaveStateUtils.AddOrUpdate(result, "mage", "paltryTower");
            }

            // Simple tutorial levels
            result = SaveStateUtils.AddOrUpdate(result, "knight", "tutorialKnightA");
            // Each hero's first tutorial is open from the start under the same version rule as its
            // starting tower.
            result = SaveStateUtils.AddOrUpdate(result, "rogue", "tutorialRogueA");
            if (UnlockUtils.IsFullVersion()) {
                result = SaveStateUtils.AddOrUpdate(result, "mage", "tutorialMageA");
            }

            // Tutorial levels
            if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("tutorialKnightA", 0))) {
                // Beating the knight's first tutorial opens fortOfChange, whereas the rogue and
                // mage move on to their second tutorial.
                result = SaveStateUtils.AddOrUpdate(result, "knight", "fortOfChange");
            }
            if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("tutorialRogueA", 0))) {
                result = SaveStateUtils.AddOrUpdate(result, "rogue", "tutorialRogueB");
            }
            if (SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("tutorialMageA", 0))) {
                // This mage rule does not consult IsFullVersion, so a recorded mage beat of
                // "tutorialMageA0" yields tutorialMageB in either version.
                result = SaveStateUtils.AddOrUpdate(result, "mage", "tutorialMageB");
            }

            // All "easy" levels:
            if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("paltryTower", 0))) {
                // Trace: AddBeatTarget("knight", "paltryTower", 0) puts "paltryTower0" in
                // beatens["knight"], so this branch adds gatheringTower to the knight's list.
                result = SaveStateUtils.AddOrUpdate(result, "knight", "gatheringTower");
            }
            if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("paltryTower", 0))) {
                result = SaveStateUtils.AddOrUpdate(result, "rogue", "gatheringTower");
            }
            if (UnlockUtils.IsFullVersion() && SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("paltryTower", 0))) {
                result = SaveStateUtils.AddOrUpdate(result, "mage", "gatheringTower");
            }

            // Cemetery unlocks from Gathering 
            if (UnlockUtils.IsFullVersion()) {
                // A difficulty-0 gatheringTower beat opens cemeteryTower for that hero; the next
                // block gives desertTower for the same beat, so both towers open together.
                if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "knight", "cemeteryTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "rogue", "cemeteryTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "mage", "cemeteryTower");
                }
            }

            // Desert unlocks from Gathering 
            if (UnlockUtils.IsFullVersion()) {
                if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "knight", "desertTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "rogue", "desertTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("gatheringTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "mage", "desertTower");
                }
            }

            // Shifting requires beating both
            if (UnlockUtils.IsFullVersion()) {
                // shiftingTower needs both desertTower and cemeteryTower beaten at difficulty 0 by
                // the same hero; one alone is not enough.
                if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("cemeteryTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "knight", "shiftingTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("cemeteryTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "rogue", "shiftingTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("cemeteryTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "mage", "shiftingTower");
                }
            }

            // DarkTower unlocked from shifting
            if (UnlockUtils.IsFullVersion()) {
                // darkTower needs desertTower, cemeteryTower and shiftingTower all beaten at
                // difficulty 0 by that hero.
                if (SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("cemeteryTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "knight", EncodeBeatTarget("shiftingTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "knight", "darkTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("cemeteryTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "rogue", EncodeBeatTarget("shiftingTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "rogue", "darkTower");
                }
                if (SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("desertTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("cemeteryTower", 0))
                    && SaveStateUtils.Contains(newBeatens, "mage", EncodeBeatTarget("shiftingTower", 0))) {
                    result = SaveStateUtils.AddOrUpdate(result, "mage", "darkTower");
                }
            }

            // Heroes with no beats still get their starting entries, so in the full version all
            // three hero keys are present.
            return result;
        }

        public bool IsLevelCompleted(Guid id) {
            return CompletedLevels.Contains(id);
        }

        /// <summary>
        /// Append then ToHashSet gives a new set, so an id already present leaves the contents
        /// unchanged.
        /// </summary>
        public MetaSaveStateV10 AddCompletedLevel(Guid id) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels.Append(id).ToHashSet(),
                VetoedCards
            );
        }

        /// <summary>
        /// Unknown heroes get an empty array rather than the indexer throwing. Each stored BaseID
        /// is rebuilt as a CardDataID with 0 and no modifiers, so the result need not equal the ids
        /// passed to AddVetoedCard.
        /// </summary>
        public CardDataID[] GetVetoedCards(string heroClass) {
            if (!VetoedCards.ContainsKey(heroClass)) {
                return Array.Empty<CardDataID>();
            }
            return VetoedCards[heroClass]
                .Select(s => new CardDataID(s, 0, (CardModifier[])null))
                .ToArray();
        }

        /// <summary>
        /// Matches on BaseID only, so any CardDataID with the same BaseID counts as vetoed.
        /// </summary>
        public bool IsCardVetoed(string heroClass, CardDataID cardID) {
            return VetoedCards.ContainsKey(heroClass)
                && VetoedCards[heroClass].Contains(cardID.BaseID);
        }

        public MetaSaveStateV10 AddVetoedCard(string heroClass, CardDataID cardID) {
            // Stores only cardID.BaseID under the hero, the same value IsCardVetoed and
            // RemoveVetoedCard look up.
            var updatedVetoedCards = SaveStateUtils.AddOrUpdate(VetoedCards, heroClass, cardID.BaseID);
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                updatedVetoedCards
            );
        }

        public MetaSaveStateV10 RemoveVetoedCard(string heroClass, CardDataID cardID) {
            // Removal goes by BaseID, so it applies to any id sharing that base.
            var updatedVetoedCards = SaveStateUtils.Remove(VetoedCards, heroClass, cardID.BaseID);
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                updatedVetoedCards
            );
        }

        /// <summary>
        /// Replaces the whole veto map with an empty one, so every hero's vetoes are cleared;
        /// heroClass does not narrow it.
        /// </summary>
        public MetaSaveStateV10 ClearVetoedCards(string heroClass) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                new Dictionary<string, string[]>()
            );
        }

        /// <summary>
        /// Changes only the name; FauxUserID is carried over as is here and in every other method.
        /// </summary>
        public MetaSaveStateV10 UpdateFauxUsername(string newUsername) {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                Streaks,
                CardLevels,
                FauxUserID,
                newUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Union of this and other for unlocks, beats, heroes, flags and completed levels; the LINQ
        /// Union on arrays keeps this snapshot's order first and drops duplicates. Highscores,
        /// Streaks and CardLevels all go through SaveStateUtils.UnionWithHighest, so hero XP stored
        /// in CardLevels merges by the same rule as card levels. Selections, starting decks, faux
        /// identity, MiscDictionary and VetoedCards come from this snapshot only, and unlocks are
        /// not recalculated from the merged beats.
        /// </summary>
        public MetaSaveStateV10 Merge(MetaSaveStateV10 other) {
            return new MetaSaveStateV10(
                SaveStateUtils.Union(UnlockedTargets, other.UnlockedTargets),
                SaveStateUtils.Union(BeatTargets, other.BeatTargets),
                UnlockedHeroes.Union(other.UnlockedHeroes).ToArray(),
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers.Union(other.MiscTriggers).ToArray(),
                SaveStateUtils.UnionWithHighest(Highscores, other.Highscores),
                SaveStateUtils.UnionWithHighest(Streaks, other.Streaks),
                SaveStateUtils.UnionWithHighest(CardLevels, other.CardLevels),
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels.Union(other.CompletedLevels).ToHashSet(),
                VetoedCards
            );
        }
    }
}
