// Stand-in for the vendored SpatialAStar path finder (absent from the repository, served by no registry): A* over a grid of IPathNode, as the callers use it.
using System;
using System.Collections.Generic;

namespace Pathfinding
{
    public class SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext, TPathNode>
    {
        private readonly TPathNode[,] grid;

        public SpatialAStar(TPathNode[,] grid)
        {
            this.grid = grid;
        }

        public LinkedList<TPathNode> Search(int startX, int startY, int endX, int endY, TUserContext context,
            bool allowCardinals = true, bool allowDiagonals = false, PathPreference preference = PathPreference.PreferVisuallyShortest)
        {
            int w = grid.GetLength(0), h = grid.GetLength(1);
            if (startX == endX && startY == endY) return new LinkedList<TPathNode>(new[] { grid[startX, startY] });
            if (!grid[endX, endY].IsWalkable(context)) return null;
            var steps = new List<(int dx, int dy)>();
            if (allowCardinals) steps.AddRange(preference == PathPreference.PreferVertical
                ? new[] { (0, -1), (0, 1), (-1, 0), (1, 0) } : new[] { (-1, 0), (1, 0), (0, -1), (0, 1) });
            if (allowDiagonals) steps.AddRange(new[] { (-1, -1), (1, -1), (-1, 1), (1, 1) });
            var cost = new double[w, h];
            var from = new (int x, int y)?[w, h];
            var closed = new bool[w, h];
            for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) cost[x, y] = double.MaxValue;
            var open = new SortedSet<(double f, double tie, int order, int x, int y)>();
            int order = 0;
            cost[startX, startY] = 0;
            open.Add((Heuristic(startX, startY, endX, endY, allowDiagonals), 0, order++, startX, startY));
            while (open.Count > 0)
            {
                var cur = open.Min;
                open.Remove(cur);
                if (closed[cur.x, cur.y]) continue;
                closed[cur.x, cur.y] = true;
                if (cur.x == endX && cur.y == endY)
                {
                    var path = new LinkedList<TPathNode>();
                    for ((int x, int y)? p = (endX, endY); p != null; p = from[p.Value.x, p.Value.y]) path.AddFirst(grid[p.Value.x, p.Value.y]);
                    return path;
                }
                foreach (var (dx, dy) in steps)
                {
                    int nx = cur.x + dx, ny = cur.y + dy;
                    if (nx < 0 || ny < 0 || nx >= w || ny >= h || closed[nx, ny] || !grid[nx, ny].IsWalkable(context)) continue;
                    var g = cost[cur.x, cur.y] + grid[cur.x, cur.y].TransitionCost(grid[nx, ny], context);
                    if (g >= cost[nx, ny]) continue;
                    cost[nx, ny] = g;
                    from[nx, ny] = (cur.x, cur.y);
                    double tie = preference == PathPreference.PreferVisuallyShortest
                        ? Math.Abs((nx - startX) * (endY - startY) - (ny - startY) * (endX - startX)) : 0;
                    open.Add((g + Heuristic(nx, ny, endX, endY, allowDiagonals), tie, order++, nx, ny));
                }
            }
            return null;
        }

        private static double Heuristic(int x, int y, int endX, int endY, bool diagonals)
        {
            int dx = Math.Abs(x - endX), dy = Math.Abs(y - endY);
            return diagonals ? Math.Max(dx, dy) : dx + dy;
        }
    }
}
