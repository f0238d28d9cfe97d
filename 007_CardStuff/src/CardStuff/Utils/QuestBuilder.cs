/*
 * Picks which quests a dungeon run gets and on which floor each starts, then asks the chosen
 * templates for mezzanine rooms to insert. PickQuests depends only on the run seed, so each public
 * method re-runs it and gets the same picks without storing them.
 */
using Base.Card;
using CardStuff.Service;
using Godot;
using System.Collections.Generic;
using System.Linq;
namespace CardStuff.Utils;


public class QuestBuilder
{
    readonly RegularQuestTemplate[] validQuests;
    readonly IQuestTemplate ropeQuest;
    public QuestBuilder(IQuestTemplate ropeQuest, params RegularQuestTemplate[] validQuests)
    {
        this.validQuests = validQuests;
        this.ropeQuest = ropeQuest;
    }

    IEnumerable<(IQuestTemplate, int)> PickQuests(DungeonRunState drs)
    {
        // Debug builds skip the random pick and offer every valid quest with start floor 0.
        if (OS.IsDebugBuild())
        {
            foreach (var vq in validQuests)
                yield return (vq, 0);
        }
        else
        {
            var rawRandom = new MyRandom(drs.RunSeed);
            var numFloors = DungeonRunBuilder.NumFloors(drs.TargetID);
            var startFloors = new int[] { 1 };
            var num = 1;
            // Runs of 10 or more floors use all of floors 2, 4 and 6. Runs of 8 or 9 floors use at
            // most two of floors 2 and 4. Shorter runs use floor 1 only.
            if (numFloors >= 10)
            {
                startFloors = new int[] { 2, 4, 6 };
                num = 3;
            }
            else if (numFloors >= 8)
            {
                startFloors = new int[] { 2, 4 };
                num = rawRandom.Range(1, 3);
            }
            var pickedStartFloors = startFloors.Shuffle(rawRandom).Take(num);
            var randomizedValidQuests = validQuests.Shuffle(rawRandom);
            foreach (var startFloor in pickedStartFloors)
            {
                // Each start floor takes the first shuffled quest valid for it. Removing that
                // quest keeps it from being picked twice, and a floor with no valid quest gets
                // none.
                var vq = randomizedValidQuests.FirstOrDefault(vq => vq.IsValidStartFloor(startFloor, numFloors));
                if (vq != null)
                {
                    randomizedValidQuests.Remove(vq);
                    yield return (vq, startFloor);
                }
            }
        }
        if (ropeQuest != null)
        {
            yield return (ropeQuest, 0);
        }
    }

    public IEnumerable<MezzanineData> GetPreMainMezzanines(DungeonRunState drs, MetaSaveStateV10 m, int forFloor) =>
        PickQuests(drs).Select(t => t.Item1.GetPreMainRoom(drs, t.Item2, forFloor, m)).Where(d => d != null).ToArray();
    public IEnumerable<MezzanineData> GetAfterMainMezzanines(DungeonRunState drs) =>
        PickQuests(drs).Select(t => t.Item1.GetAfterMainRoom(drs, t.Item2)).Where(d => d != null).ToArray();
    public IEnumerable<MezzanineData> GetTrailingMezzanines(DungeonRunState drs) =>
        PickQuests(drs).Select(t => t.Item1.GetTrailingRoom(drs, t.Item2)).Where(d => d != null).ToArray();

    internal CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
    {
        // Every valid quest edits the deck in array order, picked for this run or not.
        foreach (var vq in validQuests)
            monsters = vq.ModifyMonsterDeck(monsters, drs);
        return monsters;
    }

    /// <summary>
    /// Keeps quests whose start floor equals the current floor; the rope quest and debug-build
    /// quests carry 0.
    /// </summary>
    internal IEnumerable<IQuestTemplate> CalculateStartingQuests(DungeonRunState drs) =>
        PickQuests(drs).Where(t => t.Item2 == drs.Floor).Select(t => t.Item1);
}
