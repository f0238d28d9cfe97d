using System.Collections.Immutable;
using Newtonsoft.Json;

namespace Base.Utils
{
    /**
     * This class is especially designed to be JSON-Serializable and maintain
     * backwards compatibility.
     * Practically, it is an immutable PoJo therefore safe to send from an arbitrary thread
     * to the main thread.
     */
    public class DungeonRunStatsV1
    {
        /// <summary>
        /// Serialized under the name Stats. Counters live under string keys, so new counters can be
        /// added without a schema change, and a key that is missing reads as 0.
        /// </summary>
        public readonly ImmutableDictionary<string, int> Stats;

        /// <summary>
        /// Used by Json.NET when deserializing. A missing stats field would leave Stats null.
        /// </summary>
        [JsonConstructor]
        public DungeonRunStatsV1(ImmutableDictionary<string, int> stats)
        {
            Stats = stats;
        }

        public DungeonRunStatsV1()
        {
            Stats = ImmutableDictionary<string, int>.Empty;
        }

        /*
         * Now some specific DSL to make sure
         * the other classes remain backwards-compatible
         * but don't need to care about the specific ways to be
         * backwards compatible
         */

        public DungeonRunStatsV1 AddRunningCollectedGold(int amount) => Update("runningCollectedGold", amount);

        /// <summary>
        /// JsonIgnore keeps the derived properties out of the JSON; only Stats is written.
        /// </summary>
        [JsonIgnore] public int RunningGold => Stats.GetValueOrDefault("runningCollectedGold", 0);

        public DungeonRunStatsV1 AddOpenedChest() => Update("chestsOpened", 1);

        [JsonIgnore] public int OpenedChests => Stats.GetValueOrDefault("chestsOpened", 0);

        public DungeonRunStatsV1 AddBacktrack() => Update("backtracked", 1);

        [JsonIgnore] public int Backtracks => Stats.GetValueOrDefault("backtracked", 0);

        public DungeonRunStatsV1 AddUndo() => Update("undos", 1);

        /// <summary>
        /// Can take undos below zero; nothing here clamps it.
        /// </summary>
        public DungeonRunStatsV1 RemoveUndo() => Update("undos", -1);

        [JsonIgnore] public int Undos => Stats.GetValueOrDefault("undos", 0);

        public DungeonRunStatsV1 AddRunningCollectedKeys(int amount) => Update("runningCollectedKeys", amount);

        /// <summary>
        /// Returns a new instance and leaves this one unchanged. Example: Update("undos", 1) on an
        /// empty Stats gives {"undos": 1}.
        /// </summary>
        public DungeonRunStatsV1 Update(string key, int modifyBy) =>
            new DungeonRunStatsV1(Stats.SetItem(key, Stats.GetValueOrDefault(key, 0) + modifyBy));
    }
}
