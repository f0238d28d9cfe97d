/*
 * Holds immutable state records for the kinds of session the game runs: a dungeon run, a puzzle, a
 * video and a custom level, each giving a hero class and a target ID through IGameState.
 * DungeonRunState never changes in place. Each of its Set, Add, Remove and Go methods calls the
 * constructor again with the current values and one value replaced. GameStateExtensions maps a
 * state to its GameType by runtime type. LoopingUtils decides whether a run may loop or gain the
 * sealOfFate card. It computes a loop index from the floor and the floors per loop, and uses it to
 * scale monster stats, prop damage, vendor prices and monster immunities.
 */
using System;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using Core.Card;
using Newtonsoft.Json;



namespace CardStuff.Utils
{
    /// <summary>
    /// Run state passed between floors; hold on to the returned instance, since the modifier
    /// methods leave the receiver untouched.
    /// </summary>
    public class DungeonRunState: IGameState
    {
        public readonly string HeroClass;
        
        public readonly int RunSeed;
        
        public readonly int Floor;
        public readonly int MezzanineNumber;

        public readonly string[] CompletedQuests;
        public readonly string[] FailedQuests;
        public readonly IQuestDetails[] Quests;

        public readonly int AvailableGold;
        public readonly int Keys;
        public readonly global::Base.Card.CardDataID[] Deck;

        public readonly int Health;
        public readonly int MaxHealth;
        public readonly CardDataID[] BanishedCards;

        public readonly string TargetID;

        public readonly global::Base.Utils.DungeonRunStatsV1 Stats;

        public readonly int Difficulty;

        public readonly global::Base.Utils.RunAccessibilityOptions RunAccessibilityOptions;


        public readonly string StartingDeckID;
        
        /// <summary>
        /// Mixes the run seed with the raw floor, so every floor of a run gets its own seed and the
        /// same run seed and floor always give the same value; GoToFloor and _ChangeRunSeed both
        /// change it.
        /// </summary>
        public int FloorSeed => MyRandom.DeriveSeed(RunSeed, NonLoopingFloor);


        /// <summary>
        /// A MezzanineNumber of zero means the run is on a regular floor.
        /// </summary>
        public bool OnMezzanine => MezzanineNumber != 0;

        public string FauxTargetID => TargetID;
        
        public DungeonRunState(string heroClass, 
            int runSeed,
            int floor,
            int mezzanineNumber,
            global::Base.Utils.IQuestDetails[] quests,
            global::Base.Utils.DungeonRunStatsV1 stats,
            int availableGold,
            int keys,
            int health,
            int maxHealth,
            CardDataID[] deck,
            CardDataID[] banishedCards,
            string targetID,
            int difficulty,
            global::Base.Utils.RunAccessibilityOptions runAccessibilityOptions,
            string startingDeckID)
        {
            HeroClass = heroClass;
            RunSeed = runSeed;
            Floor = floor;
            MezzanineNumber = mezzanineNumber;
            // These two arrays are not constructor parameters, so every instance, including each
            // copy made by the modifier methods, starts with them empty.
            CompletedQuests = new string[0];
            FailedQuests = new string[0];
            // Only quests gets a null fallback; deck and banished cards are stored as passed, and
            // AddBanishedCard calls Append on BanishedCards, which throws if it is null.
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

        /// <summary>
        /// Stores the amount as given with no clamp, unlike RemoveGold.
        /// </summary>
        public DungeonRunState SetAvailableGold(int availableGold)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, availableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty,RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState _DebugAddGold(int amount)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests,Stats, AvailableGold + amount, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);    
        }

        public DungeonRunState RemoveGold(int amount)
        {
            // Gold never drops below zero: with 30 gold, RemoveGold(50) yields 0 rather than -20.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats,Math.Max(0, AvailableGold-amount), Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        
        /// <summary>
        /// Keeps the current MezzanineNumber; because Floor feeds FloorSeed and the loop index, a
        /// new floor also changes seeds and loop scaling.
        /// </summary>
        public DungeonRunState GoToFloor(int floor)
        {
            return new DungeonRunState(HeroClass, RunSeed, floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        } 
        /// <summary>
        /// Decrements Floor with no lower bound.
        /// </summary>
        public DungeonRunState _GoToPreviousFloor()
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor-1, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        } 

        public DungeonRunState SetHealth(int health, int maxHealth)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, health, maxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState SetStats(global::Base.Utils.DungeonRunStatsV1 stats)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards,TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState SetDeck(CardDataID[] deck)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats,AvailableGold, Keys, Health, MaxHealth, deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }
        
        public DungeonRunState AddBanishedCard(CardDataID card)
        {
            // Appending and then calling Distinct means an equal card already banished is not
            // added twice; the order of earlier entries is kept.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats,AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards.Append(card).Distinct().ToArray(), TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState SetBanishedCards(CardDataID[] cards)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, cards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }
        

        /// <summary>
        /// The replacement seed is spawned from a MyRandom seeded with the current RunSeed;
        /// FloorSeed, and so every per-floor seed, changes with it.
        /// </summary>
        public DungeonRunState _ChangeRunSeed()
        {
            return  new DungeonRunState(HeroClass, new MyRandom(RunSeed).SpawnSeed(), Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }


        public DungeonRunState SetMezzanineNumber(int number)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, number, Quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }


        public DungeonRunState SetQuests(IQuestDetails[] quests)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, quests, Stats, AvailableGold, Keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState AddKey()
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys+1, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState RemoveKey()
        {
            // Keys is decremented with no lower bound, unlike RemoveGold's clamp at zero.
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, Keys-1, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        public DungeonRunState SetKeys(int keys)
        {
            return new DungeonRunState(HeroClass, RunSeed, Floor, MezzanineNumber, Quests, Stats, AvailableGold, keys, Health, MaxHealth, Deck, BanishedCards, TargetID, Difficulty, RunAccessibilityOptions, StartingDeckID);
        }

        string IGameState.HeroClass => HeroClass;

        /// <summary>
        /// Floor keeps counting past the end of a loop, so this raw value is what LoopIndex
        /// divides.
        /// </summary>
        public int NonLoopingFloor => Floor;

        /// <summary>
        /// Wraps the floor into one loop: with 10 floors per loop, Floor 13 gives 3; a
        /// maxFloorsPerLoop of zero throws DivideByZeroException.
        /// </summary>
        public int LoopingFloor(int maxFloorsPerLoop) => Floor % maxFloorsPerLoop;
    }
    

    /// <summary>
    /// Puzzle session: exposes its own TargetID and hero class through IGameState, and carries an
    /// Index alongside them.
    /// </summary>
    public class PuzzleGameState: IGameState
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
    /// Video session with a fixed target of "video" and hero "knight"; only Index varies.
    /// </summary>
    public class VideoGameState: IGameState
    {
        public readonly int Index;

        public VideoGameState(int index)
        {
            Index = index;
        }
        
        string IGameState.FauxTargetID => "video";

        string IGameState.HeroClass => "knight";
    }

    /// <summary>
    /// Custom level session built from the cards laid on the board, with an optional ID set only
    /// when the caller passes one.
    /// </summary>
    public class PlayCustomLevelGameState : IGameState
    {
        public readonly CardDataID[] CardsOnBoard;        
        public readonly string HeroClass;

        public readonly string Name;

        public readonly Guid? ReleasedLevelID;
        
        public PlayCustomLevelGameState(CardDataID[] cards, string heroClass, string name, Guid? releasedLevelID = null)
        {
            CardsOnBoard = cards;
            HeroClass = heroClass;
            Name = name;
            ReleasedLevelID = releasedLevelID;
        }

        string IGameState.FauxTargetID => "level";
        string IGameState.HeroClass => HeroClass;
        public int CalculateNumMonsters()
        {
            // Default entries are skipped before GetCardType is called; Boss and Monster cards
            // both count toward the total.
            return CardsOnBoard.Count(c => c != default && (c.GetCardType() == CardType.Boss || c.GetCardType() == CardType.Monster));
        }
    }

    public static class GameStateExtensions
    {
        /// <summary>
        /// Any IGameState class not listed here throws NotImplementedException, so a new state type
        /// needs its own case.
        /// </summary>
        public static GameType ToType(this IGameState s)
        {
            return s switch
            {
                DungeonRunState => GameType.DungeonRun,
                PuzzleGameState => GameType.Puzzle,
                VideoGameState => GameType.Video,
                PlayCustomLevelGameState => GameType.Level,
                _ => throw new NotImplementedException()
            };
        }


    }
    
    
    

    public static class LoopingUtils
    {

        /// <summary>
        /// Looping needs all four: the target is not paltryTower, difficulty is zero or more, the
        /// meta save marks this hero, target and difficulty as beaten, and the deck holds a card
        /// with BaseID sealOfFate.
        /// </summary>
        public static bool CanLoop(DungeonRunState dungeonRunState, MetaSaveStateV10 m)
        {
            var isBeat = m.IsBeat(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty);
            var dialHasSealOfFate = dungeonRunState.Deck.Any(c => c.BaseID == "sealOfFate");
            return dungeonRunState.TargetID != "paltryTower" && dungeonRunState.Difficulty >= 0 && isBeat && dialHasSealOfFate;

        }

        public static bool CanAquireSealOfFate(DungeonRunState dungeonRunState, MetaSaveStateV10 m)
        {
            var isBeat = m.IsBeat(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty);
            // Here the flag is true when the deck lacks sealOfFate, so the card is offered only to
            // runs that do not have it yet.
            var dialHasSealOfFate = !dungeonRunState.Deck.Any(c => c.BaseID == "sealOfFate");
            return dungeonRunState.TargetID != "paltryTower" && dungeonRunState.Difficulty >= 0 && isBeat && dialHasSealOfFate;
        }

        /// <summary>
        /// Same checks without the deck test, for callers that have a hero, target and difficulty
        /// but no run state.
        /// </summary>
        public static bool CanAquireSealOfFate(MetaSaveStateV10 m, string heroClass, string targetID, int difficulty)
        {
            var isBeat = m.IsBeat(heroClass, targetID, difficulty);
            return targetID != "paltryTower" && difficulty >= 0 && isBeat;
        }
        
     
        private static int LoopIndex(int floor, int numFloors)
        {
            // Guards the division below; zero or negative floor counts are treated as loop 0.
            if (numFloors <= 0)
            {
                return 0;
            }
            
            // Integer division: with 10 floors, floors 0 to 9 give 0, and floor 13 gives 1.
            return floor / numFloors;
        }

        public static int LoopIndex(IGameOrSimContext context)
        {
            // With no context or no floor entity, loop 0 is reported and every modifier below
            // returns its base unchanged.
            if (context == null)                 {return 0;}
            if (context.FloorEntity == null)     {return 0;}
            var floor = context.FloorEntity.floor.floor;
            var numfloors = context.FloorEntity.floor.numFloors;
            
            return LoopIndex(floor, numfloors);
        }

        public static int LoopIndex(this DungeonRunState drs)
        {
            // Floors per loop come from the target's floor count in DungeonRunBuilder, matched
            // against the raw floor.
            return LoopIndex(drs.NonLoopingFloor, DungeonRunBuilder.NumFloors(drs.TargetID));
        }
        
        public static int GetMonsterAttackModifier(int @base, IGameOrSimContext context)
        {
            // A zero attack stays zero even in later loops, so monsters without an attack do not
            // gain one.
            if (@base == 0)
                return @base;
            
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // Base 3 at loop 1 gives (3+1)*2 = 8; at loop 2 it gives 4*4 = 16.
            return (@base+1) * (loopIndex * 2);
        }
        
        public static int GetMonsterHealthModifier(int @base, IGameOrSimContext context)
        {
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // Base 5 at loop 1 gives 15 and at loop 2 gives 30; a zero base stays zero.
            return @base * (loopIndex * 3);
        }
        
        public static int GetMonsterDefenseModifier(int @base, IGameOrSimContext context)
        {
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // The +2 lets zero defense grow: base 0 at loop 1 gives 4, base 3 at loop 2 gives 20.
            return (@base+2) * (loopIndex * 2);
        }
        
        public static int GetMonsterTimerModifier(int @base, int minimum, IGameOrSimContext context)
        {
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // Each loop shortens the timer by one, floored at the minimum: base 5, minimum 1, loop
            // 2 gives 3.
            return Math.Max(minimum, @base - loopIndex);
        }

        public static int GetPropDamageModifier(int @base, IGameOrSimContext context)
        {
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // Doubles once for any loop index above zero; deeper loops do not raise it further.
            return @base * 2;
        }
        
        public static int GetNPCVendorPriceModifier(int @base, IGameOrSimContext context)
        {
            var loopIndex = LoopIndex(context);
            if (loopIndex <= 0)
                return @base;

            // Prices rise 30 percent per loop and are rounded: 100 at loop 2 gives 160.
            return Godot.Mathf.RoundToInt(@base * (1+loopIndex*0.3f));
        }
        
        public static CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
        {
            var loopIndex = LoopIndex(drs);
            if (loopIndex <= 0)
                return monsters;

            // Each monster's seed is derived from FloorSeed and its position in the array, so the
            // same run seed, floor and deck order always give the same immunities.
            return monsters.Select((m,i) => ModifyMonsterCard(m, loopIndex, drs.HeroClass, MyRandom.DeriveSeed(drs.FloorSeed, i))).ToArray();
        }

        public static CardDataID ModifyMonsterCard(CardDataID monster, int loopIndex, string heroClass, int seed)
        {
            if (loopIndex <= 0)
                return monster;

            // Each loop adds one more immunity, picked by the seed among those the card lacks.
            var have = monster.Modifiers ?? new global::CardStuff.Base.Card.CardModifier[0];
            var options = new[]
            {
                global::CardStuff.Base.Card.CardModifier.ImmunityToPoison, global::CardStuff.Base.Card.CardModifier.ImmunityToFire,
                global::CardStuff.Base.Card.CardModifier.ImmunityToSleep, global::CardStuff.Base.Card.CardModifier.ImmunityToPush
            }.Except(have).ToList();
            // Takes up to loopIndex shuffled options; at loop 2 a card already immune to fire
            // picks two of poison, sleep and push, and when fewer remain all are taken.
            var added = options.Shuffle(new MyRandom(seed)).Take(loopIndex);
            // Existing modifiers come first, new immunities after them; BaseID and QualityModifier
            // are carried over.
            return new CardDataID(monster.BaseID, monster.QualityModifier, have.Concat(added).ToArray());
        }
        
    }

}
