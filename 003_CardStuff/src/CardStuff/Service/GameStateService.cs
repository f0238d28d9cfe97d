/*
 * Holds the single current game state in a static field; each of the four setters overwrites it
 * and Get reads it back. Reset sets it to null. _GetDungeonRunOrDefault returns the stored state
 * when it is a dungeon run, and otherwise builds a knight run with CreateDungeonRunDefault. That
 * run combines a starting deck, a seed and HP scaled by difficulty. HasAliveBoss searches either a
 * game or a simulation context for a boss card.
 */
using System;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Utils;
using Entitas;

namespace CardStuff.Service
{
    public static class GameStateService
    {
        /// <summary>
        /// Shared by every caller; null until a setter runs, and null again after Reset.
        /// </summary>
        private static IGameState gs;

        /// <summary>
        /// Each setter returns its argument, so a caller can store the new state and keep using it
        /// in one expression.
        /// </summary>
        public static DungeonRunState SetDungeonRun(DungeonRunState gs) { GameStateService.gs = gs; return gs; }

        public static PuzzleGameState SetPuzzle(PuzzleGameState gs) { GameStateService.gs = gs; return gs; }

        public static VideoGameState SetVideo(VideoGameState gs) { GameStateService.gs = gs; return gs; }

        public static PlayCustomLevelGameState SetLevel(PlayCustomLevelGameState gs) { GameStateService.gs = gs; return gs; }
        
        public static IGameState Get() => gs;

        /// <summary>
        /// The fallback run is built but never stored, so each call made without a stored dungeon
        /// run returns a new object with a new random seed.
        /// </summary>
        public static DungeonRunState _GetDungeonRunOrDefault()
        {
            if (gs is DungeonRunState drs)
            {
                return drs;
            }
            // Get a default dungeon run state
            var hs = "knight";
            var defaultStartingDeckID = StartingDeckBuilder.GetDefaultDeckID(hs);
            return CreateDungeonRunDefault(hs, "gatheringTower", 0, RunAccessibilityOptions.Default, defaultStartingDeckID);
        }

        public static IGameOrSimEntity HasAliveBoss(IGameOrSimContext context)
        {
            // Returns the first entity that has card, card area, enemy, boss and boss phase
            // components, or null when none does; the first lambda queries the game context and
            // the second the simulation context.
            return context.ContextAware<IGameOrSimEntity>(
                ga => ga.GetGroup(GameMatcher.AllOf(
                    GameMatcher.Card, 
                    GameMatcher.CardArea,
                    GameMatcher.Enemy, 
                    GameMatcher.Boss,
                    GameMatcher.BossPhase)).AsEnumerable().FirstOrDefault(),
                sa => sa.GetGroup(SimMatcher.AllOf(
                    SimMatcher.Card, 
                    SimMatcher.CardArea,
                    SimMatcher.Enemy, 
                    SimMatcher.Boss,
                    SimMatcher.BossPhase)).AsEnumerable().FirstOrDefault());
        }


        public static DungeonRunState CreateDungeonRunDefault(string heroClass, string targetID, int difficulty, RunAccessibilityOptions ao, string startingDeckID, int? runSeed = null)
        {
            var deck = StartingDeckBuilder.Build(heroClass,startingDeckID, difficulty);
            // A null seed draws a fresh non-negative value from an unseeded Random.
            var seed = runSeed ?? new Random().Next();
            var startingHP = DifficultyUtils.GetStartingHP(GetHeroBaseHealthForTowers(heroClass), difficulty, ao);

            return new DungeonRunState(heroClass,
                seed,
                0,
                 0,
                new IQuestDetails[0],
                 new DungeonRunStatsV1(),
                0,
                0,
                startingHP.Item2,
                startingHP.Item1,
                deck,
                new CardDataID[0],
                targetID,
                difficulty,
                ao,
                startingDeckID
            );
        }

        /// <summary>
        /// Any other string, including null, falls to the discard arm and gets 1.
        /// </summary>
        public static int GetHeroBaseHealthForTowers(string heroClass) =>
            heroClass switch
            {
                "knight" => 24,
                "rogue" => 21,
                "mage" => 15,
                _ => 1
            };

        public static void Reset() => gs = null;
    }
}
