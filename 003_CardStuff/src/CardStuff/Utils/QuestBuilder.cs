/*
 * Chooses which quests a dungeon run offers and the floor each one starts on, then asks the chosen
 * templates for their mezzanine rooms. PickQuestBuilder picks the pool of templates from the
 * unlock state, the build type and the target ID. PickQuests rebuilds the selection from the run
 * seed on each call rather than storing it, so the mezzanine getters and CalculateStartingQuests
 * all work from the same draws of that seed.
 */
using System;
using CardStuff.Base.Card;
using System.Collections.Generic;
using Core.Utils;
using Base.Card;
using CardStuff.Service;
using Base.Utils;
using System.Linq;

namespace CardStuff.Utils
{
    public class QuestBuilder
    {
        readonly RegularQuestTemplate[] validQuests;
        readonly bool ropeQuest;

        /// <summary>
        /// Without quest unlocks, only the rope quest remains, because the pool is empty. Debug
        /// builds get only the pilgrim template.
        /// </summary>
        public static QuestBuilder PickQuestBuilder(string targetID)
        {
            if (!UnlockUtils.AllowQuests())
            {
                return new QuestBuilder(ropeQuest: true, Array.Empty<RegularQuestTemplate>());
            }
            if (Godot.OS.IsDebugBuild())
            {
                return new QuestBuilder(true, new ThePilgrimQuestTemplate());
            }

            if (targetID == "darkTower")
            {
                return new QuestBuilder(ropeQuest: true, new PropHaterQuestTemplate(), new AbstinenceQuestTemplate(), new KeyhoarderQuestTemplate(), new UntouchedQuestTemplate(), new UnfinisherQuestTemplate(), new TacticalLendQuestTemplate());
            }

            if (targetID == "paltryTower")
            {
                return new QuestBuilder(ropeQuest: true, new UntouchedQuestTemplate());
            }

            return new QuestBuilder(ropeQuest: true, new PropHaterQuestTemplate(), new AbstinenceQuestTemplate(), new KeyhoarderQuestTemplate(), new UntouchedQuestTemplate(), new UnfinisherQuestTemplate(), new TacticalLendQuestTemplate());
        }

        public QuestBuilder(bool ropeQuest, params RegularQuestTemplate[] validQuests)
        {
            this.validQuests = validQuests;
            this.ropeQuest = ropeQuest;
        }

        /// <summary>
        /// Yields each template paired with its start floor. Debug builds first yield every valid
        /// template at floor 0 and then still go on to the random selection.
        /// </summary>
        private IEnumerable<ValueTuple<IQuestTemplate, int>> PickQuests(DungeonRunState drs)
        {
            if (Godot.OS.IsDebugBuild())
            {
                foreach (var vq in validQuests)
                {
                    yield return new(vq, 0);
                }
            }
            var r = new MyRandom(drs.RunSeed);
            var numFloors = DungeonRunBuilder.NumFloors(drs.TargetID);
            // Select number of quests
            var possibilities = new[] { 1 };
            var maxStartFloor = 1;
            if (numFloors >= 10)
            {
                possibilities = new[] { 2, 4, 6 };
                maxStartFloor = 3;
            }
            else if (numFloors >= 8)
            {
                possibilities = new[] { 2, 4 };
                maxStartFloor = r.Range(1, 3);
            }
            var startFloors = possibilities.Shuffle(r).Take(maxStartFloor);
            var randomizedValidQuests = validQuests.Shuffle(r);
            foreach (var startFloor in startFloors)
            {
                // A start floor that no remaining template accepts yields no quest.
                var questTemplate = randomizedValidQuests.FirstOrDefault(vq => vq.IsValidStartFloor(startFloor, numFloors));
                if (questTemplate != null)
                {
                    // Removing the chosen template stops one template from being picked for two
                    // start floors.
                    randomizedValidQuests.Remove(questTemplate);
                    yield return new(questTemplate, startFloor);
                }
            }
            // Always add the rope quest (no matter if choseable)
            if (ropeQuest)
            {
                // The rope quest always starts at floor 0.
                yield return new(new TheRopeQuestTemplate(), 0);
            }
        }

        public IEnumerable<MezzanineData> GetPreMainMezzanines(DungeonRunState drs, MetaSaveStateV10 m, int forFloor)
        {
            // Templates that return null for this floor are dropped, and the result is
            // materialized once.
            return PickQuests(drs).Select(t => t.Item1.GetPreMainRoom(drs, t.Item2, forFloor, m)).Where(d => d != null).ToArray();
        }

        public IEnumerable<MezzanineData> GetAfterMainMezzanines(DungeonRunState drs)
        {
            return PickQuests(drs).Select(t => t.Item1.GetAfterMainRoom(drs, t.Item2)).Where(d => d != null).ToArray();
        }

        public IEnumerable<MezzanineData> GetTrailingMezzanines(DungeonRunState drs)
        {
            return PickQuests(drs).Select(t => t.Item1.GetTrailingRoom(drs, t.Item2)).Where(d => d != null).ToArray();
        }

        /// <summary>
        /// Chains the templates, so each one sees the previous one's output. The chain covers every
        /// valid template, not only the picked ones, in the pool's order.
        /// </summary>
        internal CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
        {
            var m = monsters;
            foreach (var v in validQuests)
            {
                m = v.ModifyMonsterDeck(m, drs);
            }
            return m;
        }

        internal IEnumerable<IQuestTemplate> CalculateStartingQuests(DungeonRunState drs)
        {
            // Keeps only the quests whose start floor equals the current floor.
            return PickQuests(drs).Where(t => t.Item2 == drs.Floor).Select(t => t.Item1);
        }
    }
}
