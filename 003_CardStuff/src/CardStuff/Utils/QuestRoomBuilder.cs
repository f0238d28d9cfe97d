/*
 * Picks the quests for a dungeon run from its seed and turns them into extra rooms placed before
 * the main room, after it or trailing on a floor. It also finds a picked quest's target floor. A
 * string logger records floors, rooms and room choices as the dungeon is built.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Utils;
using Base.Board;
using CardStuff.Service;
using Base.Card;
using MoreLinq;
using Action;

namespace CardStuff.Utils
{
    public class QuestRoomBuilder
    {
        readonly IQuestTemplate[] validQuests;
        public QuestRoomBuilder(params IQuestTemplate[] validQuests)
        {
            this.validQuests = validQuests;
        }

        /// <summary>
        /// Every call seeds a new MyRandom with the run seed, so repeated calls pick the same
        /// quests with the same start floors. This holds only while validQuests keeps its order and
        /// each quest makes the same random draws. The query is lazy: for each quest in turn, the
        /// Chance draw happens and then, if it passes, FixateStartFloor draws. The returned
        /// sequence shares one generator, so enumerating it twice would not repeat the results, and
        /// the callers below enumerate it once.
        /// </summary>
        private IEnumerable<(IQuestTemplate Quest, int StartFloor)> PickQuests(DungeonRunState drs)
        {
            var r = new MyRandom(drs.RunSeed);
            var maxFloor = DungeonRunBuilder.NumFloors(drs.TargetID);
            return validQuests
                .Where(q => r.Chance(q.SpawnPercentage()))
                .Select(q => (q, q.FixateStartFloor(r, maxFloor)));
        }
        /// <summary>
        /// Quests that give no room for this floor return null and are dropped, and ToArray runs
        /// the lazy pick once.
        /// </summary>
        public IEnumerable<MezzanineData> GetPreMainMezzanines(DungeonRunState drs, MetaSaveStateV10 m, int forFloor)
            => PickQuests(drs)
                .Select(t => t.Quest.GetPreMainRoom(drs, t.StartFloor, forFloor, m))
                .Where(d => d!= null)
                .ToArray();
        public IEnumerable<MezzanineData> GetAfterMainMezzanines(DungeonRunState drs)
            => PickQuests(drs)
                .Select(t => t.Quest.GetAfterMainRoom(drs, t.StartFloor))
                .Where(d => d != null)
                .ToArray();
        public IEnumerable<MezzanineData> GetTrailingMezzanines(DungeonRunState drs)
            => PickQuests(drs)
                .Select(t => t.Quest.GetTrailingRoom(drs, t.StartFloor))
                .Where(d => d != null)
                .ToArray();

        internal int GetQuestTargetFloor(string questID, DungeonRunState drs)
        {
            // When no picked quest matches, FirstOrDefault returns the default tuple, with a null
            // quest and a start of 0.
            var (quest, start) = PickQuests(drs).FirstOrDefault(t => t.Quest.QuestID == questID);
            // Returns -1 when the quest was not picked this run, for example when its spawn chance
            // failed.
            if (quest == null && start == default)
                return -1;
            return quest.GetQuestTargetFloor(start);
        }
    }

    public class DungeonBuilderLoggerString
    {
        private readonly bool LogQuests;
        public readonly IList<string> Log = new List<string>();
        public DungeonBuilderLoggerString (bool logQuests) {
            LogQuests = logQuests;
        }
        public void LogRoom(string roomName, int floor, int mezzanineNumber) {
            
            Log.Add($" Mezzanine: {roomName}");
        }
        public void LogFloor(int floor) {
            // Floors are zero-based, so floor 0 is logged as "Floor: 1".
            Log.Add($"Floor: {floor + 1}");
        }

        public void LogMain(bool includesTrinket) {
            Log.Add($" Main" + (includesTrinket ? ", Trinket" : ""));
        }

        /// <summary>
        /// Zero choices log nothing, and one choice logs its loot IDs joined with "+". Two choices
        /// log the first as safe and the second as risky, and three or more log a warning line.
        /// </summary>
        public void LogRoomChoices(RoomChoiceData[] choices)
        {
            if (choices.Length == 0)
            {
                return;
            }
            if (choices.Length == 1)
            {
                Log.Add($"  Room Choice: Loot: {string.Join("+", choices[0].Loot.Select(cd => cd.BaseID))}");
            } 
            else if (choices.Length == 2)
            {
                Log.Add($"  Safe Room Choice: Loot: {string.Join("+", choices[0].Loot.Select(cd => cd.BaseID))} vs. Risky Room Choice: Loot: {string.Join("+", choices[1].Loot.Select(cd => cd.BaseID))}");
            }
            else
            {
                Log.Add($"  !!!Too many room choice options!!");
            }
        }
    }
}
