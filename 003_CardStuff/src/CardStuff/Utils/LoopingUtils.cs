using System;
using System.Linq;
using Base.Card;
using CardStuff.Service;
using Godot;

namespace CardStuff.Utils
{
  /// <summary>
  /// Utility functions to help calculate how difficulty scales after
  /// the initial dungeon run.
  /// </summary>
  public static partial class LoopingUtils
  {
    /// <summary>
    /// Looping is allowed only when the deck holds a "sealOfFate" card, the target was beaten at a
    /// non-negative difficulty, and the target is not "paltryTower".
    /// </summary>
    internal static bool CanLoop(DungeonRunState dungeonRunState, MetaSaveStateV10 m)
    {
      bool hasBeat = m.IsBeat(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty);
      bool loopingCard = dungeonRunState.Deck.Any(c => c.BaseID == "sealOfFate");
      return dungeonRunState.TargetID != "paltryTower" && dungeonRunState.Difficulty >= 0 && hasBeat && loopingCard;
    }

    public static bool CanAquireSealOfFate(DungeonRunState dungeonRunState, MetaSaveStateV10 m)
    {
      bool hasBeat = m.IsBeat(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty);
      // This is true when the deck does not yet contain the seal, so it can be acquired only once.
      bool hasSeal = !dungeonRunState.Deck.Any(c => c.BaseID == "sealOfFate");
      return dungeonRunState.TargetID != "paltryTower" && dungeonRunState.Difficulty >= 0 && hasBeat && hasSeal;
    }

    /// <summary>
    /// Gets the number of dungeon cycles the player has been through
    /// </summary>
    private static int LoopIndex(int floor, int numFloors)
    {
      if (numFloors <= 0)
      {
        return 0;
      }
      // Integer division counts completed cycles. For example, floor 7 with 5 floors gives loop 1.
      // A floor count of zero or less gives 0 instead of dividing by zero.
      return floor / numFloors;
    }

    /// <summary>
    /// Gets the number of dungeon cycles the player has been through
    /// </summary>
    public static int LoopIndex(IGameOrSimContext context)
    {
      if (context == null || context.FloorEntity == null)
      {
        return 0;
      }
      var floor = context.FloorEntity.floor.floor;
      var numFloors = context.FloorEntity.floor.numFloors;
      return LoopIndex(floor, numFloors);
    }

    /// <summary>
    /// Gets the number of dungeon cycles the player has been through
    /// </summary>
    public static int LoopIndex(DungeonRunState drs)
    {
      return LoopIndex(drs.NonLoopingFloor, DungeonRunBuilder.NumFloors(drs.TargetID));
    }

    /// <summary>
    /// Increases monster attack after a dungeon cycle
    /// </summary>
    public static int GetMonsterAttackModifier(int @base, IGameOrSimContext context)
    {
      // An attack of zero stays zero on every loop. Otherwise the "+1" would give harmless
      // monsters attack.
      if (@base == 0)
      {
        return @base;
      }
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // For example, base 3 on loop 1 gives (3+1)*2 = 8, and on loop 2 gives 16.
      return (@base + 1) * (loopIndex * 2);
    }

    /// <summary>
    /// Increases monster health after a dungeon cycle
    /// </summary>
    public static int GetMonsterHealthModifier(int @base, IGameOrSimContext context)
    {
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // For example, base 5 on loop 2 gives 5*6 = 30.
      return @base * (loopIndex * 3);
    }

    /// <summary>
    /// Increases monster defense after a dungeon cycle
    /// </summary>
    public static int GetMonsterDefenseModifier(int @base, IGameOrSimContext context)
    {
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // For example, base 0 on loop 1 gives (0+2)*2 = 4, so monsters without defense gain some.
      return (@base + 2) * (loopIndex * 2);
    }

    /// <summary>
    /// Decreases countdown duration by 1 after a dungeon cycle
    /// </summary>
    public static int GetMonsterTimerModifier(int @base, int minimum, IGameOrSimContext context)
    {
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // The timer drops by one per loop but never goes below the given minimum.
      return Math.Max(minimum, @base - loopIndex);
    }

    /// <summary>
    /// Increases prop damage after a dungeon cycle
    /// </summary>
    internal static int GetPropDamageModifier(int @base, IGameOrSimContext context)
    {
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // Prop damage doubles once and does not grow further with later loops.
      return @base * 2;
    }

    /// <summary>
    /// Increases shopping costs after a dungeon cycle
    /// </summary>
    public static int GetNPCVendorPriceModifier(int @base, IGameOrSimContext context)
    {
      var loopIndex = LoopIndex(context);
      if (loopIndex <= 0)
      {
        return @base;
      }
      // For example, base 10 on loop 1 gives a price of 15, and on loop 2 gives 20.
      return Mathf.RoundToInt(@base * (1f + (loopIndex * 0.5f)));
    }

    /// <summary>
    /// Increases monster's attack, health, and defense after a dungeon cycle
    /// </summary>
    internal static CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
    {
      var loopIndex = LoopIndex(drs);
      if (loopIndex <= 0)
      {
        return monsters;
      }
      // Each monster gets its own seed derived from its index, so the same run always produces the
      // same changes.
      return monsters.Select((m, i) => ModifyMonsterCard(m, loopIndex, drs.HeroClass, drs.FloorSeed.DeriveSeed(i))).ToArray();
    }
  }
}
