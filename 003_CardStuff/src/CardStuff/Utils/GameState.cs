/*
 * Defines the game-state variants the game can be in: a dungeon run, a puzzle, a video and a
 * custom level, each exposing a hero class and a target ID through IGameState. DungeonRunState is
 * an immutable snapshot; every change builds a whole new instance by passing all fields back
 * through the constructor with one value replaced. GameStateExtensions.ToType maps each concrete
 * state to its GameType.
 */
using System;
using CardStuff.Base.Run;
using System.Linq;
using Base.Utils;
using Base.Card;
using CardStuff.Service;
using Core.Card;

namespace CardStuff.Utils
{
    public class DungeonRunState : IGameState
    {
        public readonly string HeroClass;
        public readonly int RunSeed;
        public readonly int Floor;
        public readonly int MezzanineNumber;
        /// <summary>
        /// The constructor always sets these two to empty arrays and no copy method passes them on,
        /// so every derived state starts with both empty.
        /// </summary>
        public readonly string[] CompletedQuests;
        public readonly string[] FailedQuests;
        public readonly IQuestDetails[] Quests;
        public readonly int AvailableGold;
        public readonly int Keys;
        public readonly CardDataID[] Deck;
        public readonly int Health;
        public readonly int MaxHealth;
        public readonly CardDataID[] BanishedCards;
        public readonly string TargetID;
        public readonly DungeonRunStatsV1 Stats;
        public readonly int Difficulty;
        public readonly RunAccessibilityOptions RunAccessibilityOptions;
        public readonly string StartingDeckID;

        /// <summary>
        /// Any new field must also be added to every copy method below, since each one re-lists all
        /// constructor arguments in this order.
        /// </summary>
        public DungeonRunState(
            string heroClass, 
            int runSeed, 
            int floor, 
            int mezzanineNumber, 
            IQuestDetails[] quests, 
            DungeonRunStatsV1 stats, 
            int availableGold, 
            int keys, 
            int health, 
            int maxHealth, 
            CardDataID[] deck, 
            CardDataID[] banishedCards, 
            string targetID, 
            int difficulty, 
            RunAccessibilityOptions runAccessibilityOptions, 
            string startingDeckID)
        {
            HeroClass = heroClass;
            RunSeed = runSeed;
            Floor=floor;
            MezzanineNumber=mezzanineNumber;
            CompletedQuests = new string[0];
            FailedQuests = new string[0];
            // A null quest list becomes an empty array, so Quests is never null afterwards; Deck
            // and BanishedCards get no such default.
            Quests = quests ?? new IQuestDetails[0];
            Stats = stats;
            AvailableGold = availableGold;
            Keys = keys;
            Health = health;
            MaxHealth = maxHealth;
            Deck = deck;
            BanishedCards = banishedCards;
            TargetID = targetID;
            Difficulty = difficulty;
            RunAccessibilityOptions = runAccessibilityOptions;
            StartingDeckID = startingDeckID;
        }

        internal DungeonRunState SetAvailableGold(int availableGold)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, availableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState _DebugAddGold(int amount)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold+amount, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState RemoveGold(int amount)
        {
            // Clamped at zero: with 5 gold, removing 8 leaves 0 rather than -3.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, Math.Max(0,AvailableGold-amount), Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState GoToFloor(int floor)
        {
            return new DungeonRunState(HeroClass, RunSeed, floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState _GoToPreviousFloor()
        {
            // Steps down one floor without any lower bound, so calling it on floor 0 gives floor
            // -1.
            return new DungeonRunState(HeroClass, RunSeed, Floor-1, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetHealth(int health, int maxHealth)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, health, maxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetStats(DungeonRunStatsV1 stats)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetDeck(CardDataID[] deck)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState AddBanishedCard(CardDataID card)
        {
            // Append then Distinct keeps the list free of repeats: banishing a card already
            // present returns the same set of cards. BanishedCards must not be null here.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards.Append(card).Distinct().ToArray(), TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetBanishedCards(CardDataID[] cards)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, cards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState _ChangeRunSeed()
        {
            // The new seed is spawned from a MyRandom seeded with the current RunSeed, and
            // FloorSeed changes with it.
            return new DungeonRunState(HeroClass, new MyRandom(RunSeed).SpawnSeed(), Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState SetMezzanineNumber(int number)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, number, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetQuests(IQuestDetails[] quests)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState AddKey()
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys + 1, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState RemoveKey()
        {
            // Unlike RemoveGold, the count is not clamped, so removing a key at zero gives -1.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys - 1, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        internal DungeonRunState SetKeys(int keys)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        string IGameState.HeroClass => HeroClass;

        /// <summary>
        /// Per-floor seed derived from the run seed and the raw floor number, so each floor of a
        /// run gets its own seed.
        /// </summary>
        public int FloorSeed => MyRandom.DeriveSeed(RunSeed, NonLoopingFloor);
        public int NonLoopingFloor => Floor;
        /// <summary>
        /// Wraps the floor into a loop: floor 7 with 5 floors per loop gives 2. A maxFloorsPerLoop
        /// of 0 throws DivideByZeroException.
        /// </summary>
        public int LoopingFloor(int maxFloorsPerLoop) => Floor % maxFloorsPerLoop;

        /// <summary>
        /// Any non-zero mezzanine number counts as being on a mezzanine, including negative values.
        /// </summary>
        public bool OnMezzanine => MezzanineNumber != 0;
        public string FauxTargetID => TargetID;
    }

    /// <summary>
    /// Puzzle state reports its own target ID and hero class through the interface.
    /// </summary>
    public class PuzzleGameState : IGameState
    {
        public readonly string TargetID;
        public readonly string HeroClass;
        public readonly int Index;

        public PuzzleGameState(string targetID, int index, string heroClass)
        {
            TargetID = targetID;
            Index = index;
            HeroClass = heroClass;
        }

        string IGameState.FauxTargetID => TargetID;

        string IGameState.HeroClass => HeroClass;
    }

    /// <summary>
    /// Video playback state; only the index varies.
    /// </summary>
    public class VideoGameState : IGameState
    {
        public readonly int Index;

        public VideoGameState(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Both interface values are fixed: target "video" and hero "knight".
        /// </summary>
        string IGameState.FauxTargetID => "video";
        string IGameState.HeroClass => "knight";
    }

    /// <summary>
    /// Custom level built from a board of card IDs, optionally tied to a released level by GUID.
    /// </summary>
    public class PlayCustomLevelGameState : IGameState
    {
        public readonly CardDataID[] CardsOnBoard;
        public readonly string HeroClass;
        public readonly string Name;
        public readonly Guid? ReleasedLevelID;

        public PlayCustomLevelGameState(CardDataID[] cards, string heroClass, string name, Guid? releasedLevelID)
        {
            CardsOnBoard = cards;
            HeroClass = heroClass;
            Name = name;
            ReleasedLevelID = releasedLevelID;
        }

        string IGameState.FauxTargetID => "level";

        string IGameState.HeroClass => HeroClass;

        /// <summary>
        /// Counts board cells that are not the default CardDataID and whose card type is MONSTER or
        /// MONSTERNO3DPREFAB, so empty cells and non-monster cards are skipped.
        /// </summary>
        internal int CalculateNumMonsters()
        {
            return CardsOnBoard.Count( c => (c!=default(CardDataID)) && (CardUtils.GetCardType(c) == CardType.MONSTER || CardUtils.GetCardType(c) == CardType.MONSTERNO3DPREFAB));
        }
    }

    public static class GameStateExtensions
    {
        /// <summary>
        /// Any IGameState other than the four types here throws NotImplementedException.
        /// </summary>
        public static GameType ToType(this IGameState s)
        {
            return s switch
            {
                DungeonRunState _ => GameType.DungeonRun,
                PuzzleGameState _ => GameType.Puzzle,
                VideoGameState _ => GameType.Video,
                PlayCustomLevelGameState _ => GameType.Level,
                _ => throw new NotImplementedException(),
            };
        }
    }
}
