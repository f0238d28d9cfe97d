/*
 * Wraps System.Random so that game code draws ints, floats and chance rolls from one seeded
 * stream, and adds static mixing of a seed with salts to make child seeds. The extension methods
 * pick, shuffle and remove list elements with a MyRandom instance, so each of their draws advances
 * that same stream and a run replays identically from its seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Seeded random numbers: the same seed always gives the same sequence.
/// </summary>
public class MyRandom
{
    public readonly Random _InnerRandom;

    public MyRandom(int seed)
    {
        _InnerRandom = new Random(seed);
    }

    /// <summary>
    /// Mixes seed and salt with multiply, xor and shift steps in unsigned 32-bit arithmetic, so
    /// equal inputs always give the same result; unchecked lets the products wrap instead of
    /// throwing.
    /// </summary>
    public static int DeriveSeed(int seed, int salt)
    {
        unchecked
        {
            var h = (uint)seed * 0x9E3779B1u ^ (uint)salt * 0x85EBCA77u;
            h ^= h >> 15;
            h *= 0xC2B2AE3Du;
            h ^= h >> 13;
            return (int)h;
        }
    }

    /// <summary>
    /// Chains two salts: the seed derived from the first salt becomes the input for the second.
    /// </summary>
    public static int DeriveSeed(int seed, int salt, int salt2) => DeriveSeed(DeriveSeed(seed, salt), salt2);

    /// <summary>
    /// max is exclusive.
    /// </summary>
    public int Range(int min, int max) => _InnerRandom.Next(min, max);

    public float Range(float min, float max) => min + (max - min) * Range();

    /// <summary>
    /// In [0, 1).
    /// </summary>
    public float Range() => (float)_InnerRandom.NextDouble();

    public bool Chance(float probability) => Range() < probability;

    public int SpawnSeed() => _InnerRandom.Next();
}

public static class MyRandomExtensions
{
    public static int DeriveSeed(this int seed, int salt) => MyRandom.DeriveSeed(seed, salt);

    public static T GetRandom<T>(this IList<T> list, MyRandom random) => list[random.Range(0, list.Count)];

    /// <summary>
    /// Fisher–Yates from the end: each index i swaps with a random j in [0, i], so an empty or
    /// one-element list comes back unchanged.
    /// </summary>
    public static IList<T> ShuffleInPlace<T>(this IList<T> list, MyRandom random)
    {
        for (var i = list.Count - 1; i > 0; i--)
        {
            var j = random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
        return list;
    }

    public static List<T> Shuffle<T>(this IEnumerable<T> source, MyRandom random)
    {
        var list = source.ToList();
        list.ShuffleInPlace(random);
        return list;
    }

    /// <summary>
    /// Removes and returns a random element that matches, or null if none does.
    /// </summary>
    public static T? TryRemoveRandom<T>(this IList<T> list, MyRandom random, Func<T, bool> predicate) where T : struct
    {
        var candidates = list.Where(predicate).ToList();
        if (candidates.Count == 0)
        {
            return null;
        }
        var picked = candidates.GetRandom(random);
        list.Remove(picked);
        return picked;
    }

    public static T? TryRemoveFirst<T>(this IList<T> list, Func<T, bool> predicate) where T : struct
    {
        foreach (var t in list)
        {
            if (predicate(t))
            {
                list.Remove(t);
                return t;
            }
        }
        return null;
    }
}
