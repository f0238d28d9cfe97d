/*
 * Defines quest templates that add mezzanine rooms only on particular floors relative to the
 * quest's start floor. Subclasses supply the floor span and the room builders. BaseQuestDetails
 * holds a quest's state and start floor, and completing or failing a quest produces a new details
 * object.
 */
using System;
using Base.Card;
using Base.Utils;
using CardStuff.Service;

namespace CardStuff.Utils {
    public abstract class RegularQuestTemplate : IQuestTemplate {
        protected abstract int FloorSpan { get; }
        public abstract string QuestID { get; }
        protected virtual int MaxStartFloor { get; } = 99;
        /// <summary>
        /// No template adds a room before the main room.
        /// </summary>
        public MezzanineData GetPreMainRoom(DungeonRunState drs, int questStartFloor, int forFloor, MetaSaveStateV10 m) {
            return null;
        }

        public MezzanineData GetTrailingRoom(DungeonRunState drs, int questStartFloor) {
            // The trailing room appears only while the run is on the quest's start floor.
            if (questStartFloor == drs.NonLoopingFloor)
            {
                return BuildTrailingRoom(drs);
            }

            return null;
        }
        protected abstract MezzanineData BuildTrailingRoom(DungeonRunState drs);

        public MezzanineData GetAfterMainRoom(DungeonRunState drs, int questStartFloor) {
            // For example, start floor 3 with span 2 yields the room on floor 5.
            if (questStartFloor + FloorSpan == drs.NonLoopingFloor) {
                return BuildAfterMainRoom(drs);
            }
            return null;
        }
        protected abstract MezzanineData BuildAfterMainRoom(DungeonRunState drs);
        protected virtual int MaxFloorEndFromTop { get; }
        /// <summary>
        /// For example, with the defaults MaxStartFloor 99 and MaxFloorEndFromTop 0, 10 floors and
        /// span 2, valid starts are 0 through min(99, 8) = 8.
        /// </summary>
        internal bool IsValidStartFloor(int startFloor, int numFloors)
            => startFloor <= Math.Min(MaxStartFloor, numFloors - MaxFloorEndFromTop - FloorSpan)
            && startFloor >= 0;
        public virtual CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
        => monsters;
    }
    /// <summary>
    /// Base class for immutable data.
    /// </summary>
    public abstract class BaseQuestDetails: IQuestDetails {
        public BaseQuestDetails(QuestState state, int startFloor) {
            State = state;
            StartFloor = startFloor;
        }
        public QuestState State { get; }
        public int StartFloor { get; }
        public abstract string QuestID { get; }

        /// <summary>
        /// State has no setter, so completing or failing returns a new details object instead of
        /// changing this one.
        /// </summary>
        public abstract IQuestDetails Complete();
        public abstract IQuestDetails Fail();
    }
}
