/*
 * Holds one player's persistent meta-progress: beaten and unlocked targets per hero class,
 * unlocked heroes, selections, score and streak tables, card and hero levels, string flags,
 * completed level IDs and vetoed cards. Every field is readonly, and every change method builds a
 * new instance through the single constructor, copying all fields except the one or two it
 * replaces. Beating or un-beating a target always rebuilds the unlocked-target map from scratch
 * through CalculateUnlockedTargetsFromBeatens, so unlocks follow from the beat record. Several
 * logical tables share one storage field: hero XP lives in CardLevels, and deck unlocks, cutscene
 * flags and purchase flags all live in MiscTriggers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Base.Utils;
using Base.Card;
using CardStuff.Base;
using CardStuff.Base.Card;
using CardStuff.Utils;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    /// <summary>
    /// Callers keep a reference to the latest returned instance; a change method has no effect
    /// unless its return value replaces the old state.
    /// </summary>
    public class MetaSaveStateV10
    {
        public readonly IDictionary<string, string[]> UnlockedTargets; // Map of hero classes -> target IDs
        public readonly IDictionary<string, string[]> BeatTargets; // Map of hero classes -> target IDs where the target talks about its difficulty too
        public readonly string[] UnlockedHeroes;
        public readonly String SelectedHero;
        public readonly string SelectedTargetID;
        public readonly IDictionary<string, String> SelectedStartingDecks;
        /// <summary>
        /// Flag list with distinct string entries. Each flag kind uses its own prefix, for example
        /// "unlockedDeck_" plus a deck ID, "kingDestone_" plus a hero class, or "tempCacheIAP_"
        /// plus a product ID.
        /// </summary>
        public readonly string[] MiscTriggers;
        /// <summary>
        /// Keys come from EncodeHighscoreKey, e.g. "paltryTower2_knight"; values are the best score
        /// seen for that key.
        /// </summary>
        public readonly IDictionary<string, int> Highscores;
        /// <summary>
        /// Uses the same key format as Highscores, so a target, difficulty and hero triple has both
        /// a score and a streak under identical keys.
        /// </summary>
        public readonly IDictionary<string, int> Streaks;
        /// <summary>
        /// Besides card entries, this map also stores hero XP under the bare hero class key (e.g.
        /// "knight"), which is why card keys always carry a hero prefix and an underscore.
        /// </summary>
        public readonly IDictionary<string, int> CardLevels; // Key is "Hero_Class_undeadPact" for example (no underscore in card IDs apparently!); value is their current level
        public readonly String FauxUserID;
        public readonly String FauxUsername;
        public readonly IDictionary<string, int> MiscDictionary; // For things like story scores
        /// <summary>
        /// Set of level GUIDs; AddCompletedLevel replaces it with a freshly built set rather than
        /// adding to this one.
        /// </summary>
        public readonly ISet<Guid> CompletedLevels;
        /// <summary>
        /// Maps hero class to card BaseID strings, not CardDataID values; GetVetoedCards converts
        /// them back.
        /// </summary>
        public readonly IDictionary<string, string[]> VetoedCards;
            
        /// <summary>
        /// Stores each argument reference exactly as passed, with no validation or copying, so
        /// collections handed in here become the state's collections.
        /// </summary>
        public MetaSaveStateV10(
            IDictionary<string, string[]> unlockedTargets,
            IDictionary<string, string[]> beatTargets,
            string[] unlockedHeroes,
            String selectedHero,
            string selectedTargetID,
            IDictionary<string, String> selectedStartingDecks,
            string[] miscTriggers,
            IDictionary<string, int> highscores,
            IDictionary<string, int> streaks,
            IDictionary<string, int> cardLevels,
            String fauxUserID,
            String fauxUsername,
            IDictionary<string, int> miscDictionary, // For things like story scores
            ISet<Guid> completedLevels,
            IDictionary<string, string[]> vetoedCards
        )
        {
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

        // Start unlocked things

        private string EncodeBeatTarget(string targetName, int difficulty)
        {
            // Concatenates name and difficulty with no separator: ("paltryTower", 0) gives
            // "paltryTower0" and ("paltryTower", 3) gives "paltryTower3".
            return $"{targetName}{difficulty}";
        }

        /// <summary>
        /// Checks the hero key first so a hero with no beat entries returns false instead of
        /// throwing on the indexer. Difficulty defaults to 0, the only difficulty that the unlock
        /// rules look at.
        /// </summary>
        public bool IsBeat(string heroClass, string name, int difficulty = 0)
        {
            return BeatTargets.ContainsKey(heroClass) && BeatTargets[heroClass].Contains(EncodeBeatTarget(name, difficulty));
        }

        /// <summary>
        /// Records the beat, then derives UnlockedTargets from the updated beat map rather than
        /// from the current UnlockedTargets, so newly earned unlocks appear in the same step.
        /// </summary>
        internal MetaSaveStateV10 AddBeatTarget(string heroClass, string name, int difficulty)
        {
            var newBeatens = BeatTargets.AddOrUpdate(heroClass, EncodeBeatTarget(name, difficulty));

            return new MetaSaveStateV10(
                CalculateUnlockedTargetsFromBeatens(newBeatens),
                newBeatens,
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
        /// Recalculation uses the reduced beat map, so removing a beat can also take away targets
        /// whose unlock depended on it.
        /// </summary>
        internal MetaSaveStateV10 RemoveBeatTarget(string heroClass, string name, int difficulty)
        {
            var newBeatens = BeatTargets.Remove(heroClass, EncodeBeatTarget(name, difficulty));

            return new MetaSaveStateV10(
                CalculateUnlockedTargetsFromBeatens(newBeatens),
                newBeatens,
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
        /// Edits UnlockedTargets directly without touching BeatTargets. The removal lasts only
        /// until the next AddBeatTarget, RemoveBeatTarget or ForceRecalculateUnlockTargets, each of
        /// which rebuilds the unlocked map from the beat record.
        /// </summary>
        internal MetaSaveStateV10 _RemoveUnlockedTarget(string heroClass, string name)
        {
            return new MetaSaveStateV10(
                UnlockedTargets.Remove(heroClass, name),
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

        /* For certain manual changes to the list of targets, cough cough */
        internal MetaSaveStateV10 ForceRecalculateUnlockTargets()
        {
            // Passes the current BeatTargets unchanged; only the derived unlocked map is replaced.
            return new MetaSaveStateV10(
                CalculateUnlockedTargetsFromBeatens(BeatTargets),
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
        /// Distinct keeps the hero list free of repeats, so adding an already unlocked hero yields
        /// the same contents.
        /// </summary>
        internal MetaSaveStateV10 AddUnlockedHero(string heroClass)
        {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes.Concat(new[] {heroClass}).Distinct().ToArray(),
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
        /// LINQ Except has set semantics, so besides dropping heroClass it also collapses any
        /// repeated entries in the remaining array.
        /// </summary>
        internal MetaSaveStateV10 RemoveUnlockedHero(string heroClass)
        {
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes.Except(new[] {heroClass}).ToArray(),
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
        /// Stores the class as given; nothing here checks that it appears in UnlockedHeroes.
        /// </summary>
        internal MetaSaveStateV10 SetSelectedHero(string heroClass)
        {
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
        /// Stores the ID as given, without checking it against UnlockedTargets.
        /// </summary>
        internal MetaSaveStateV10 SetSelectedTargetID(string id)
        {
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

        // Start score keeping stuff

        private string EncodeHighscoreKey(string targetName, string heroClass, int difficulty)
        {
            // Difficulty is glued to the target name and the hero follows an underscore:
            // ("paltryTower", "knight", 2) gives "paltryTower2_knight".
            return $"{targetName}{difficulty}_{heroClass}";
        }

        internal int GetHighscore(string targetID, string heroClass, int difficulty)
        {
            string key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // A key never recorded reads as 0, the fallback handed to GetOr.
            return this.Highscores.GetOr(key, 0);
        }

        internal MetaSaveStateV10 UpdateHighscore(string targetID, string heroClass, int difficulty, int score)
        {
            string key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // A missing key takes the new score; an existing one keeps the larger value, e.g.
            // stored 120 and new score 90 stays 120, new score 150 becomes 150.
            var newHighscores = this.Highscores.AddOrUpdate(key, () => score, (previous => Math.Max(previous, score)));

            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                newHighscores,
                Streaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        internal int GetStreak(string targetID, string heroClass, int difficulty)
        {
            string key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // Same key as GetHighscore, read from the streak table; an unseen key reads as 0.
            return this.Streaks.GetOr(key, 0);
        }

        internal MetaSaveStateV10 AddStreak(string targetID, string heroClass, int difficulty)
        {
            string key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // First win for a key stores 1; each later call adds one, e.g. 3 becomes 4.
            var newStreaks = this.Streaks.AddOrUpdate(key, () => 1, (previous => previous + 1));
            
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                newStreaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        internal MetaSaveStateV10 ResetStreak(string targetID, string heroClass, int difficulty)
        {
            string key = EncodeHighscoreKey(targetID, heroClass, difficulty);
            // Both branches store 0, so after a reset the key exists in the table with value 0
            // rather than being removed.
            var newStreaks = this.Streaks.AddOrUpdate(key, () => 0, (previous => 0));
            
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers,
                Highscores,
                newStreaks,
                CardLevels,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        // Start unlockedDecks

        private string EncodeUnlockedDeck(string deckID) => "unlockedDeck_" + deckID;
        /// <summary>
        /// Deck unlocks are plain misc flags: deck "d1" is unlocked when MiscTriggers holds
        /// "unlockedDeck_d1", as added by AddUnlockedDeck.
        /// </summary>
        internal bool IsDeckUnlocked(string deckID) => MiscTriggers.Contains(EncodeUnlockedDeck(deckID));

        /// <summary>
        /// The quartermaster and tax collector flags are global, while the king and dark tower
        /// flags below carry the hero class so each hero sees those scenes separately.
        /// </summary>
        public bool PlayedQuartermasterIntroCutscene() => MiscTriggers.Contains("quartermasterIntro");

        internal MetaSaveStateV10 AddPlayedQuartermasterIntroCutscene() => AddMiscTrigger("quartermasterIntro");

        public bool PlayedKingDestoneCutscene(String heroClass) => MiscTriggers.Contains("kingDestone_" + heroClass);

        internal MetaSaveStateV10 AddPlayedKingDestoneCutscene(String heroClass) => AddMiscTrigger("kingDestone_" + heroClass);

        public bool PlayedDarkTowerIntroCutscene(String heroClass) => MiscTriggers.Contains("darkTowerIntro_" + heroClass);

        internal MetaSaveStateV10 AddPlayedDarkTowerCutscene(String heroClass) => AddMiscTrigger("darkTowerIntro_" + heroClass);
        
        public bool PlayedTaxCollectorIntroCutscene() => MiscTriggers.Contains("taxCollectorIntro");

        internal MetaSaveStateV10 AddPlayedTaxCollectorIntroCutscene() => AddMiscTrigger("taxCollectorIntro");

        public bool TempCacheIAPBought(String productID) => MiscTriggers.Contains("tempCacheIAP_" + productID);

        /// <summary>
        /// The bool picks between adding and removing the same prefixed flag, so one call can both
        /// set and clear the cached purchase state.
        /// </summary>
        internal MetaSaveStateV10 SetTempCacheIAPBought(String productID, bool bought)
        {
            var trigger = "tempCacheIAP_" + productID;
            return bought ? AddMiscTrigger(trigger) : RemoveMiscTrigger(trigger);
        }

        internal MetaSaveStateV10 AddUnlockedDeck(string deckID) => AddMiscTrigger(EncodeUnlockedDeck(deckID));
        
        /// <summary>
        /// Append then Distinct means adding an existing flag does not create a second copy.
        /// </summary>
        public MetaSaveStateV10 AddMiscTrigger(string trigger)
        {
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

        internal MetaSaveStateV10 RemoveMiscTrigger(string trigger)
        {
            // Entries equal to trigger are dropped through WithoutFirst, and Distinct then
            // collapses any repeats left in the result.
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                SelectedStartingDecks,
                MiscTriggers.WithoutFirst(t => t == trigger).Distinct().ToArray(),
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

        // Start card level stuffs
        private string CardLevelKey(CardDataID cardID, string heroClass)
        {
            // Builds keys such as "knight_" followed by the card's BaseID; only BaseID is used, so
            // IDs sharing a BaseID share one level.
            return heroClass + "_" + cardID.BaseID;
        }
        
        internal int GetCardLevel(CardDataID cardID, string heroClass)
        {
            string encoded = CardLevelKey(cardID, heroClass);
            // Returns -1, not 0, for a card never recorded, which lets callers tell an unseen card
            // from a stored level.
            return CardLevels.TryGetValue(encoded, out int level) ? level : -1;
        }

        internal MetaSaveStateV10 EnsureCardLevel(IEnumerable<CardDataID> seenCardIDs, string heroClass, int level = 1)
        {
            // ToDictionary makes a new Dictionary so the in-place updates below land in the copy
            // and the current state's map stays as it was.
            var dictCopy = CardLevels.ToDictionary(kv => kv.Key, kv => kv.Value);
            foreach (var cardID in seenCardIDs)
            {
                string key = CardLevelKey(cardID, heroClass);
                // Raises each card to at least level without lowering higher ones: with level 1, a
                // missing card gets 1 and a card at 3 stays 3.
                dictCopy.AddOrUpdateInPlace(key, () => level, previousLevel => Math.Max(previousLevel, level));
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
                dictCopy,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }
        
        internal MetaSaveStateV10 IncreaseCardLevel(CardDataID cardID, string heroClass, int by = 1)
        {
            // Works on a copy, as in EnsureCardLevel, because AddOrUpdateInPlace writes into the
            // dictionary it is given.
            var dictCopy = CardLevels.ToDictionary(kv => kv.Key, kv => kv.Value);
            string key = CardLevelKey(cardID, heroClass);
            // A card not yet in the map starts at by rather than by plus one, e.g. by 1 on a
            // missing card stores 1, and a card at 2 becomes 3.
            dictCopy.AddOrUpdateInPlace(key, () => by, previousLevel => previousLevel + by);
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
                dictCopy,
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Hero XP shares CardLevels under the bare hero class key; a missing key starts at amount,
        /// otherwise amount is added, e.g. 40 plus 10 gives 50.
        /// </summary>
        internal MetaSaveStateV10 AddToHeroXPLevel(string heroClass, int amount)
        {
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
                this.CardLevels
                    .AddOrUpdate(heroClass, () => amount, (cur => cur + amount))
                    .ToDictionary(kv => kv.Key, kv => kv.Value),
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        /// <summary>
        /// Keeps the higher of the stored and requested level, so this can raise hero XP but never
        /// lower it.
        /// </summary>
        internal MetaSaveStateV10 EnsureHeroXPLevel(string heroClass, int level)
        {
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
                this.CardLevels
                    .AddOrUpdate(heroClass, () => level, (cur => Math.Max(cur, level)))
                    .ToDictionary(kv => kv.Key, kv => kv.Value),
                FauxUserID,
                FauxUsername,
                MiscDictionary,
                CompletedLevels,
                VetoedCards
            );
        }

        internal int GetHeroXPLevel(string heroClass)
        {
            // Reads the bare hero key from CardLevels, with 0 as the fallback, unlike
            // GetCardLevel's -1.
            return CardLevels.GetOr(heroClass, 0);
        }

        internal String GetSelectedStartingDeck(string heroClass)
        {
            // The default deck ID is computed before the lookup on every call, even when the hero
            // already has a stored deck, because C# evaluates the argument first.
            return SelectedStartingDecks.GetOr(heroClass, StartingDeckBuilder.GetDefaultDeckID(heroClass));
        }

        internal MetaSaveStateV10 SetStartingDeck(string heroClass, string deckID)
        {
            var dictCopy = SelectedStartingDecks.ToDictionary(kv => kv.Key, kv => kv.Value);
            // The indexer adds the hero on first use and replaces an existing choice otherwise, on
            // the copy made just above.
            dictCopy[heroClass] = deckID;
            
            return new MetaSaveStateV10(
                UnlockedTargets,
                BeatTargets,
                UnlockedHeroes,
                SelectedHero,
                SelectedTargetID,
                dictCopy,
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

        // End private player data

        private IDictionary<string, string[]> CalculateUnlockedTargetsFromBeatens(IDictionary<string, string[]> newBeatens)
        {
            // Starts empty, so the result holds only what the rules below grant; nothing from the
            // current UnlockedTargets carries over.
            IDictionary<string, string[]> newUnlockedTargets = new Dictionary<string, string[]>();

            // Unlocks statically run 
            newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "paltryTower");
            newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "paltryTower");

            // Mage entries in this method are mostly gated on IsFullVersion; knight and rogue get
            // their base targets unconditionally.
            if (UnlockUtils.IsFullVersion())
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "paltryTower");
            }

            newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "tutorialKnightA");
            newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "tutorialRogueA");
            if (UnlockUtils.IsFullVersion())
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "tutorialMageA");
            }

            // All beat checks use difficulty 0 through EncodeBeatTarget, so a beat recorded only
            // at a higher difficulty unlocks nothing here. Example: knight beat "tutorialKnightA0"
            // leaves knight with paltryTower, tutorialKnightA and fortOfChange.
            if (newBeatens.Contains("knight", EncodeBeatTarget("tutorialKnightA", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "fortOfChange");
            }
            
            if (newBeatens.Contains("rogue", EncodeBeatTarget("tutorialRogueA", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "tutorialRogueB");
            }
            // This mage check is not wrapped in IsFullVersion; it depends only on whether the mage
            // beat record exists.
            if (newBeatens.Contains("mage", EncodeBeatTarget("tutorialMageA", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "tutorialMageB");
            }

            // Beating paltryTower unlocks gatheringTower for the same hero only; heroes never
            // share progress in these rules.
            if (newBeatens.Contains("knight", EncodeBeatTarget("paltryTower", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "gatheringTower");
            }

            if (newBeatens.Contains("rogue", EncodeBeatTarget("paltryTower", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "gatheringTower");
            }
            if (UnlockUtils.IsFullVersion() && newBeatens.Contains("mage", EncodeBeatTarget("paltryTower", 0)))
            {
                newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "gatheringTower");
            }

            // Beating gatheringTower unlocks cemeteryTower here and, in the next block under the
            // same condition, desertTower too, so both open together.
            if (UnlockUtils.IsFullVersion())
            {
                if (newBeatens.Contains("knight", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "cemeteryTower");
                }

                if (newBeatens.Contains("rogue", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "cemeteryTower");
                }

                if (newBeatens.Contains("mage", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "cemeteryTower");
                }
            }

            if (UnlockUtils.IsFullVersion())
            {
                if (newBeatens.Contains("knight", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "desertTower");
                }

                if (newBeatens.Contains("rogue", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "desertTower");
                }

                if (newBeatens.Contains("mage", EncodeBeatTarget("gatheringTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "desertTower");
                }
            }

            if (UnlockUtils.IsFullVersion())
            {
                // shiftingTower needs both desertTower and cemeteryTower beaten at difficulty 0 by
                // the same hero.
                if (newBeatens.Contains("knight", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("knight", EncodeBeatTarget("cemeteryTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "shiftingTower");
                }

                if (newBeatens.Contains("rogue", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("rogue", EncodeBeatTarget("cemeteryTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "shiftingTower");
                }

                if (newBeatens.Contains("mage", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("mage", EncodeBeatTarget("cemeteryTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "shiftingTower");
                }
            }

            if (UnlockUtils.IsFullVersion())
            {
                // darkTower needs desertTower, cemeteryTower and shiftingTower all beaten by that
                // hero, the longest chain in these rules.
                if (newBeatens.Contains("knight", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("knight", EncodeBeatTarget("cemeteryTower", 0)) &&
                    newBeatens.Contains("knight", EncodeBeatTarget("shiftingTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("knight", "darkTower");
                }

                if (newBeatens.Contains("rogue", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("rogue", EncodeBeatTarget("cemeteryTower", 0)) &&
                    newBeatens.Contains("rogue", EncodeBeatTarget("shiftingTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("rogue", "darkTower");
                }

                if (newBeatens.Contains("mage", EncodeBeatTarget("desertTower", 0)) &&
                    newBeatens.Contains("mage", EncodeBeatTarget("cemeteryTower", 0)) &&
                    newBeatens.Contains("mage", EncodeBeatTarget("shiftingTower", 0)))
                {
                    newUnlockedTargets = newUnlockedTargets.AddOrUpdate("mage", "darkTower");
                }
            }

            // Each hero key holds targets in the order added, since every grant goes through
            // AddOrUpdate on the map being built.
            return newUnlockedTargets;
        }

        /// <summary>
        /// Plain membership test on the GUID set.
        /// </summary>
        public bool IsLevelCompleted(Guid id) => CompletedLevels.Contains(id);

        public MetaSaveStateV10 AddCompletedLevel(Guid id)
        {
            // Append then ToHashSet builds a new set, so adding an already completed ID leaves the
            // contents unchanged.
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

        public CardDataID[] GetVetoedCards(string heroClass)
        {
            // A hero with no entry gets an empty array instead of a KeyNotFoundException from the
            // indexer below.
            if (!VetoedCards.ContainsKey(heroClass))
            {
                return Array.Empty<CardDataID>();
            }
            
            // Stored BaseID strings are wrapped in new CardDataID values, so the returned IDs
            // carry only what the string constructor builds.
            return VetoedCards[heroClass].Select(s => new CardDataID(s)).ToArray();
        }

        public bool IsCardVetoed(string heroClass, CardDataID cardID)
        {
            // Matches on BaseID only, the same form AddVetoedCard stores.
            return VetoedCards.ContainsKey(heroClass) && VetoedCards[heroClass].Contains(cardID.BaseID);
        }

        public MetaSaveStateV10 AddVetoedCard(string heroClass, CardDataID cardID)
        {
            // Only the card's BaseID is stored under the hero, which is the form IsCardVetoed and
            // RemoveVetoedCard compare against.
            var newVetoedCards = VetoedCards.AddOrUpdate(heroClass, cardID.BaseID);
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
                newVetoedCards
            );
        }

        public MetaSaveStateV10 RemoveVetoedCard(string heroClass, CardDataID cardID)
        {
            // Removes by BaseID from that hero's list; other heroes' vetoes stay in place.
            var newVetoedCards = VetoedCards.Remove(heroClass, cardID.BaseID);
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
                newVetoedCards
            );
        }

        /// <summary>
        /// Only the username changes; FauxUserID is carried over unchanged.
        /// </summary>
        public MetaSaveStateV10 UpdateFauxUsername(string newUsername)
        {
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
    }
}
