/*
 * Helpers over IGameOrSimContext for buff filtering, run stat updates and per-room seed
 * derivation.
 */
using Base.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameOrSimContextExtensions
{
    /// <summary>
    /// Yields only the global buffs of type B, and yields nothing when there is no global buffs
    /// entity.
    /// </summary>
    public static IEnumerable<B> FilterBuffs<B>(this IGameOrSimContext context) where B : class, IBuff
        => context.GlobalBuffsEntity == null
           ? Enumerable.Empty<B>()
           : context.GlobalBuffsEntity.globalBuffs.Buffs.Select(b => b as B).WhereNotNull();

    /// <summary>
    /// Takes effect only on a GameContext that already has DungeonRunStats, so sim contexts skip
    /// the update.
    /// </summary>
    public static void UpdateDungeonRunStats(this IGameOrSimContext context,
        Func<DungeonRunStatsV1, DungeonRunStatsV1> updateF)
    {
        if (context is GameContext gameContext
            && gameContext.hasDungeonRunStats)
            gameContext.ReplaceDungeonRunStats(updateF(gameContext.dungeonRunStats.value));
    }

    public static int GetRandomSeedForIngameRoom(this IGameOrSimContext s, int modifier = 0) => GetRandomSeedForIngameRoom(s.FloorSeed, s.RoomEntity.room.room, modifier);

    public static int GetRandomSeedForIngameRoom(this int floorSeed, int room, int modifier = 0)
        => MyRandom.DeriveSeed(floorSeed, room, modifier);
}
