/*
 * Shortens a tile path by dropping waypoints wherever a straight line between the points on either
 * side crosses only walkable tiles. Smooth copies the list and sweeps it with an anchor node and a
 * candidate node. It asks IsWalkable whether the anchor can reach the node after the candidate.
 * IsWalkable walks the rows produced by Squaretrace, which yields, for each grid row, the run of
 * tiles that the unit square swept between two tile positions touches. The grid is indexed
 * [column, row].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;

namespace Base.Pathfinding;

public class PathSmoothing
{
    public static LinkedList<TilePathNode> Smooth(TilePathNode[,] pathingGrid, LinkedList<TilePathNode> path, PathfinderContext context)
    {
        // With two or fewer nodes there is no interior point to drop, so the caller's own list
        // instance is returned rather than a copy.
        if (path.Count <= 2)
        {
            return path;
        }
        
        // Longer paths are copied, so removals never touch the caller's list.
        var modifiedPath = new LinkedList<TilePathNode>(path);

        bool modified;
        // Passes repeat until one removes nothing, because each removal changes which neighbours
        // later checks compare.
        do
        {
            modified = false;
            LinkedListNode<TilePathNode> a = modifiedPath.First;
            LinkedListNode<TilePathNode> b = modifiedPath.First.Next;

            // The starting count of at least three guarantees that b.Next exists on the first
            // check. While shortcuts succeed, a stays fixed, so one anchor can skip several nodes.
            // For example, with P0..P3 and a clear line P0→P2, P1 is removed and P0→P3 is tested
            // next.
            while (b.Next != null)
            {
                // Check if we can connect A to B.Next then B connects 
                if (IsWalkable(pathingGrid, a.Value.location, b.Next.Value.location, context))
                {
                    var toRemove = b;
                    b = b.Next;
                    modifiedPath.Remove(toRemove);
                    modified = true;
                }
                else
                {
                    // When the shortcut is blocked, the candidate becomes the new anchor, so it is
                    // kept in the path.
                    a = b;
                    b = b.Next;
                }
            }
        } while (modified);

        return modifiedPath;
    }
    
    private static bool IsWalkable(TilePathNode[,] pathingGrid, BoardLocation a, BoardLocation b, PathfinderContext context)
    {
        // Each row sequence is lazy and captures the trace loop's y variable. It is consumed here
        // before the iterator advances, which keeps the row index correct.
        foreach (var lineCheck in Squaretrace(pathingGrid, a.Col, a.Row, b.Col, b.Row))
        {
            if (lineCheck.Any(ss => !ss.IsWalkable(context)))
            {
                return false;
            }
        }

        return true;
    }

    private static IEnumerable<TilePathNode> Bresenham(TilePathNode[,] pathingGrid, int x0, int y0, int x1, int y1)
    {
        var dx = Math.Abs(x1 - x0);
        var sx = x0 < x1 ? 1 : -1;
        var dy = -Math.Abs(y1 - y0);
        var sy = y0 < y1 ? 1 : -1;
        var err = dx + dy;

        while (true)
        {
            yield return pathingGrid[x0, y0];
            if (x0 == x1 && y0 == y1)
            {
                break;
            }

            var e2 = 2 * err;
            if (e2 > dy)
            {
                err += dy;
                x0 += sx;
            }

            // y advances only when e2 < dx. Both x and y can move in the same iteration, which
            // gives diagonal steps. Both endpoints are emitted.
            if (e2 >= dx)
            {
                continue;
            }

            err += dx;
            y0 += sy;
        }
    }

    private static IEnumerable<IEnumerable<TilePathNode>> Squaretrace(TilePathNode[,] pathingGrid, int x1, int y1, int x2, int y2)
    {
        if (x1 == x2 && y1 == y2)
        {
            yield return new[] { pathingGrid[x1, y1] };
            yield break;
        }

        // The endpoints are swapped so that rows are always walked upward from y1 to y2.
        if (y2 < y1)
        {
            var x1Copy = x1;
            x1 = x2;
            x2 = x1Copy;
            var y1Copy = y1;
            y1 = y2;
            y2 = y1Copy;
        }

        // Vertical and horizontal lines need no slope. Each row, or each column, yields one tile.
        if (x1 == x2)
        {
            for (var y = y1; y <= y2; y++)
            {
                yield return new[] { pathingGrid[x1, y] };
            }
            yield break;
        }

        if (y1 == y2)
        {
            int from, to;
            if (x1 < x2)
            {
                from = x1;
                to = x2;
            }
            else
            {
                from = x2;
                to = x1;
            }
            for (var x = from; x <= to; x++)
            {
                yield return new[] { pathingGrid[x, y1] };
            }
            yield break;
        }

        if (x1 < x2)
        {
            var run = x2 - x1;
            var rise = y2 - y1;

            var scale = 8;
            // This uses fixed point with 8 fractional bits: slope is the column shift per row
            // times 256, truncated. Example from (0,0) to (2,1): slope=512, xStart=0, xEnd=256.
            // Row 0: fromTile=0, xEnd becomes 768, toTile=767>>8=2, so tiles 0..2. Row 1:
            // fromTile=0 is taken before xStart grows, toTile=2, so tiles 0..2 again.
            var slope = ((1 << scale) * run) / rise;

            var xStart = x1 << scale;
            var xEnd = (x1 + 1) << scale;

            for (var y = y1; y <= y2; y++)
            {
                var fromTile = xStart >> scale;

                if (y != y1) xStart += slope;
                if (y < y2) xEnd += slope;

                var toTile = (xEnd - 1) >> scale;
                yield return Enumerable.Range(fromTile, toTile - fromTile + 1).Select(x => pathingGrid[x, y]);
            }
        }
        else
        {
            var run = x2 - x1;
            var rise = y2 - y1;

            var scale = 8;
            var slope = ((1 << scale) * run) / rise;

            var xStart = x1 << scale;
            var xEnd = (x1 + 1) << scale;

            for (var y = y1; y <= y2; y++)
            {
                // Here run is negative, so the left bound moves before it is read and the right
                // bound after. Arithmetic >> floors negative values. Example from (2,0) to (0,1):
                // slope=-512, xStart becomes 0, and both rows yield tiles 0..2.
                if (y < y2) xStart += slope;
                
                var fromTile = xStart >> scale;
                var toTile = (xEnd - 1) >> scale;

                if (y != y1) xEnd += slope;
                
                yield return Enumerable.Range(fromTile, toTile - fromTile + 1).Select(x => pathingGrid[x, y]);
            }
        }
    }
}
