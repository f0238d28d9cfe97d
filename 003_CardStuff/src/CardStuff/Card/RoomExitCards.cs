using System.Collections.Generic;
using Base.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// The last mezzanine's exit: up to the next floor.
    /// </summary>
    public class StairsCardBehavior : BacktrackCardBehavior
    {
        public override CardType CardType => CardType.Exit;
        protected override HeroRoomState ExitTo => HeroRoomState.ExitFloor;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
    }

    /// <summary>
    /// A mezzanine's exit to the next mezzanine, and a training room's exit to the next room.
    /// </summary>
    public class UnlockedDoorCardBehavior : StairsCardBehavior
    {
        public override CardType CardType => CardType.Door;
    }

    /// <summary>
    /// A regular room's exit: the end of the turn finds the room's loot and fills the next room.
    /// </summary>
    public class HallwayCardBehavior : BacktrackCardBehavior
    {
        public override CardType CardType => CardType.Hallway;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Find Loot[/b], [b]refill room[/b]";
    }

    /// <summary>
    /// Opens once the room's key is won (all monsters, or the boss, defeated): a room key in the
    /// training rooms, the boss key on a boss floor.
    /// </summary>
    public class LockedDoorCardBehavior : LockedWingDoorCardBehavior
    {
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("keyName", context.RoomEntity != null && context.RoomEntity.room.isBossRoom ? "Boss Key" : "Room Key");
        }
    }

    /// <summary>
    /// A room layout of BaseRoomConfigs as the room choice shows it, with the doors beside it.
    /// </summary>
    public class RoomCardBehavior : BacktrackCardBehavior
    {
        public override CardType CardType => CardType.Hallway;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
    }
}
