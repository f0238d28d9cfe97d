/*
 * Checks the board path helpers on a 5 by 5 grid of nodes: smoothing an L-shaped path, walkability
 * of blocked tiles, and finding the corners of a path.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Pathfinding;
using Xunit;

namespace CardStuff.Tests.Base
{
    public class PathTests
    {
        /// <summary>
        /// Runs right along row 0, then down column 2.
        /// </summary>
        static readonly (int, int)[] LShape = { (0, 0), (0, 1), (0, 2), (1, 2), (2, 2) };

        /// <summary>
        /// The array is indexed [column, row], the reverse of the (row, col) tuples, and Path reads
        /// it the same way.
        /// </summary>
        static TilePathNode[,] Grid(params (int, int)[] blocked)
        {
            var grid = new TilePathNode[5, 5];
            for (var r = 0; r < 5; r++)
            for (var c = 0; c < 5; c++)
                grid[c, r] = new TilePathNode(!blocked.Contains((r, c)), BoardLocation.Create(r, c));
            return grid;
        }

        static LinkedList<TilePathNode> Path(TilePathNode[,] grid, (int row, int col)[] cells) =>
            new LinkedList<TilePathNode>(cells.Select(x => grid[x.col, x.row]));

        static (int, int)[] Cells(IEnumerable<TilePathNode> path) => path.Select(n => (n.location.Row, n.location.Col)).ToArray();

        [Fact]
        public void SmoothingCutsCornersOnlyOverWalkableTiles()
        {
            var context = new PathfinderContext(BoardLocation.Create(0, 0), BoardLocation.Create(2, 2), false);
            var open = Grid();
            var path = Path(open, LShape);
            // With no blockers the path shrinks to its two ends, and the list passed in is left
            // unchanged.
            Assert.Equal(new[] { (0, 0), (2, 2) }, Cells(PathSmoothing.Smooth(open, path, context)));
            Assert.Equal(LShape, Cells(path));

            var walled = Grid((1, 1));
            // Blocking (1,1) keeps the corner (0,2), since the straight cut would cross the
            // blocked tile.
            Assert.Equal(new[] { (0, 0), (0, 2), (2, 2) }, Cells(PathSmoothing.Smooth(walled, Path(walled, LShape), context)));
        }

        [Fact]
        public void BlockedTilesAreWalkableOnlyAsAnAllowedTarget()
        {
            var target = new TilePathNode(false, BoardLocation.Create(2, 2));
            var other = new TilePathNode(false, BoardLocation.Create(2, 3));
            var context = new PathfinderContext(BoardLocation.Create(0, 0), BoardLocation.Create(2, 2), true);
            // An unwalkable node counts as walkable only when it is the context's target and the
            // last flag is true.
            Assert.True(target.IsWalkable(context));
            Assert.False(other.IsWalkable(context));
            Assert.False(target.IsWalkable(new PathfinderContext(BoardLocation.Create(0, 0), BoardLocation.Create(2, 2), false)));
        }

        [Fact]
        public void CornersAreWhereThePathTurns()
        {
            var path = LShape.Select(x => BoardLocation.Create(x.Item1, x.Item2)).ToArray();
            // The start is not a corner; the turn at (0,2) and the end at (2,2) are.
            Assert.Equal(new[] { (0, 2), (2, 2) }, PathUtils.GetPathCorners(path).Select(l => (l.Row, l.Col)));
            // A one-tile path returns that tile.
            Assert.Equal(new[] { path[0] }, PathUtils.GetPathCorners(new[] { path[0] }));
        }
    }
}
