/*
 * Reduces a path of board locations to its turning points plus the final location. A location is
 * yielded when the cardinal direction to the next location differs from the direction into it. The
 * first location is never yielded, except when it is the only one. An empty array yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;

namespace Base.Pathfinding;

public static class PathUtils
{
    public static IEnumerable<BoardLocation> GetPathCorners(BoardLocation[] path)
    {
        var count = path.Length;

        if (count == 1)
        {
            yield return path.First();
            yield break;
        }
        
        // This initial value is never compared: the i > 0 guard skips the turn test for the first
        // step.
        var lastDir = BoardDirection.North;
        
        for (var i = 0; i < count; i++)
        {
            BoardLocation current = path[i];
            if (i == path.Count() - 1)
            {
                yield return current;
                continue;
            }
            
            BoardLocation next = path[i + 1];

            var dir = BoardUtils.GetCardinalDirection(current, next);

            if (dir != lastDir && i > 0)
            {
                yield return current;
            }
            
            lastDir = dir;
        }
    }
}
