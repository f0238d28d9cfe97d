/*
 * Finds board paths with A* over a grid built from card occupancy and stores the results as
 * components on game or sim entities. RecalculateReachableVia runs one hero-rooted search per
 * board cell and collects the direct, smoothed and approach paths. It then clears each component
 * group and rebuilds it in a fixed order: ReachableVia and Approachable8Neighbor first, then
 * LineOfSightVia, then LineOfSight8DirectionVia. That order matters because the line-of-sight
 * passes copy paths from ReachableVia on walls, and the eight-direction pass also compares against
 * the LineOfSightVia it just set. CalculatePath serves single start-to-target queries over the
 * same kind of grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Pathfinding;
using Base.Utils;
using Entitas;
using MoreLinq.Extensions;

namespace CardStuff.Service {
    public static class PathService {
        /// <summary>
        /// Removes ReachableVia from every matching entity in both contexts. The matches are copied
        /// to an array first, since removing the component changes which entities match.
        /// </summary>
        public static void ResetReachableVia(IGameOrSimContext gameOrSimContext) {
            IReachableViaEntity[] reachableVias = gameOrSimContext
                .GetEntities(GameMatcher.ReachableVia, SimMatcher.ReachableVia)
                .ToArray();
            foreach (IReachableViaEntity reachableVia in reachableVias) {
                reachableVia.RemoveReachableVia();
            }
        }

        /// <summary>
        /// Packs the walkable flags into one bit per cell, in the array's enumeration order (last
        /// index innermost). For example, flags true, false, true give 1 | 0&lt;&lt;1 | 1&lt;&lt;2
        /// = 5. From the 33rd cell on, C# masks the shift count to five bits, so those cells fold
        /// onto the low bits again.
        /// </summary>
        public static int CreatePathHash(TilePathNode[,] grid) {
            int cellIndex = 0;
            int hash = 0;
            foreach (TilePathNode node in grid) {
                hash |= (node.isWalkable ? 1 : 0) << cellIndex++;
            }
            return hash;
        }

        /// <summary>
        /// Returns the node path from start to target, including both ends, or null when no route
        /// exists. Cells in ignore count as walkable even if cards stand on them.
        /// </summary>
        public static TilePathNode[] CalculatePath(
            IGameOrSimContext gameOrSimContext,
            BoardLocation start,
            BoardLocation target,
            bool smooth,
            bool allowCardinals,
            bool allowDiagonals,
            Pathfinding.PathPreference preference,
            params BoardLocation[] ignore
        ) {
            // Start is added to the ignored cells because the moving card occupies it, and an
            // occupied start would otherwise be blocked.
            TilePathNode[,] pathingGrid = CreatePathGrid(gameOrSimContext, new[] { start }.Concat(ignore).ToArray());

            Pathfinding.SpatialAStar<TilePathNode, PathfinderContext> solver = new Pathfinding.SpatialAStar<TilePathNode, PathfinderContext>(pathingGrid);

            PathfinderContext ctx = new PathfinderContext(start, target, false);

            // Search for solution
            LinkedList<TilePathNode> unsmoothedPath = solver.Search(
                ctx.Start.Col, ctx.Start.Row,
                ctx.Finish.Col, ctx.Finish.Row,
                ctx,
                allowCardinals, allowDiagonals,
                preference
            );

            if (unsmoothedPath != null) {
                if (smooth) {
                    // Smoothing needs the same grid the search used, so that shortcuts respect the
                    // same blocked cells.
                    LinkedList<TilePathNode> smoothedPath = PathSmoothing.Smooth(pathingGrid, unsmoothedPath, ctx);
                    return smoothedPath.ToArray();
                }
                else {
                    return unsmoothedPath.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// A caller may pass a prepared grid. Otherwise the default grid blocks every occupied cell
        /// except the hero's.
        /// </summary>
        public static void RecalculateReachableVia(IGameOrSimContext gameOrSimContext, TilePathNode[,] pathingGrid = null) {
            BoardLocation heroLocation = gameOrSimContext.HeroEntity.boardLocation.location;
            if (pathingGrid == null) {
                pathingGrid = CreatePathGrid(gameOrSimContext, new[] { heroLocation });
            }

            Pathfinding.SpatialAStar<TilePathNode, PathfinderContext> solver = new Pathfinding.SpatialAStar<TilePathNode, PathfinderContext>(pathingGrid);

            IEnumerable<BoardLocation> allCells = BoardUtils.GetAll();

            // via holds the raw cardinal path to each reachable cell, and approach holds a path
            // that stops beside a cell. smoothedTarget maps each reachable cell to its smoothed
            // path, and the later passes look cells up in it.
            var via = new List<(BoardLocation target, BoardLocation[] path)>();
            var approach = new List<(BoardLocation target, BoardLocation[] path)>();
            var smoothedTarget = new Dictionary<BoardLocation, BoardLocation[]>();
            foreach (BoardLocation cell in allCells) {
                var ctx = new PathfinderContext(heroLocation, cell, true);

                // Searches use cardinal moves only and PathPreference.First, so every stored path
                // is made of orthogonal steps.
                LinkedList<TilePathNode> unsmoothedOnTargetPath = solver.Search(
                    ctx.Start.Col, ctx.Start.Row,
                    ctx.Finish.Col, ctx.Finish.Row,
                    ctx,
                    true, false,
                    Pathfinding.PathPreference.First
                );
                if (unsmoothedOnTargetPath != null) {
                    // Because the hero's cell is skipped, a target next to the hero gets a
                    // one-element path holding just the target.
                    via.Add(new ValueTuple<BoardLocation, BoardLocation[]>(
                        cell, unsmoothedOnTargetPath.Skip(1).Select(tpn => tpn.location).ToArray() // skipping location where hero is standing on
                    ));
                    
                    var smoothedOnTargetPath = PathSmoothing.Smooth(pathingGrid, unsmoothedOnTargetPath, ctx);
                    smoothedTarget.Add(cell, smoothedOnTargetPath.Skip(1).Select(tpn => tpn.location).ToArray());
                }

                // only for special walls that can be _approached_ if they're not neighbors
                LinkedList<TilePathNode> path = null;
                if (unsmoothedOnTargetPath != null) {
                    // A count of two or less means the path holds only the hero and the target, so
                    // no approach steps are needed and the path stays empty.
                    if (unsmoothedOnTargetPath.Count() > 2) {
                        if (!BoardUtils.Are8Neighbors(heroLocation, cell)) {
                            // The path first drops the target itself. If the cell two before the
                            // end is diagonally adjacent to the target, it stops there instead.
                            // For example, (0,0),(1,0),(1,1),(2,1),(2,2) becomes
                            // (0,0),(1,0),(1,1).
                            path = new LinkedList<TilePathNode>(unsmoothedOnTargetPath.SkipLast(1));
                            if (unsmoothedOnTargetPath.Count() > 2 && BoardUtils.Are8Neighbors(cell, unsmoothedOnTargetPath.SkipLast(2).Last().location)) {
                                path = new LinkedList<TilePathNode>(unsmoothedOnTargetPath.SkipLast(2));
                            }
                        }
                        else {
                            path = new LinkedList<TilePathNode>();
                        }
                    }
                    else {
                        path = new LinkedList<TilePathNode>();
                    }
                }
                else {
                    // With no direct path, the cell is approached through its four diagonal
                    // neighbours: each is searched and unreachable ones are dropped.
                    List<LinkedList<TilePathNode>> paths = BoardUtils
                        .Get8Neighbors(cell)
                        .Except(BoardUtils.Get4Neighbors(cell))
                        .Select(
                            c => {
                                var ctx2 = new PathfinderContext(heroLocation, c, false);

                                return solver.Search(
                                    ctx2.Start.Col, ctx2.Start.Row,
                                    ctx2.Finish.Col, ctx2.Finish.Row,
                                    ctx2,
                                    true, false,
                                    Pathfinding.PathPreference.First
                                );
                            }
                        )
                        .Where(p => p != null)
                        .ToList();

                    if (paths.Count > 0) {
                        // MoreLinq's MinBy yields every shortest path, and First takes the
                        // earliest diagonal among any ties. When all four searches fail, path
                        // stays null and the cell gets no approach entry.
                        path = new LinkedList<TilePathNode>(paths.MinBy(p => p.Count).First());
                    }
                }
                if (path != null) {
                    approach.Add(new ValueTuple<BoardLocation, BoardLocation[]>(
                        cell, path.Skip(1).Select(tpn => tpn.location).ToArray() // skipping location where hero is standing on
                    ));
                }
            }

            // The reset happens only after all searches, so the old components are never needed
            // while the new ones are built.
            ResetReachableVia(gameOrSimContext);
            foreach ((BoardLocation target, BoardLocation[] onTargetPath) in via) {
                var cell = target;
                var onTarget = onTargetPath;
                foreach (
                    IGameOrSimEntity entity in gameOrSimContext
                        ._GetEntitiesWithBoardLocation(cell)
                        .Where(e => e.hasCard || e.hasBoardLocationEntity)
                ) {
                    // An entity that already has the component is left untouched.
                    if (!entity.hasReachableVia) {
                        BoardLocation[] unsmoothedArray = onTarget.ToArray();
                        BoardLocation[] smoothed = smoothedTarget[cell];
                        BoardLocation[] awayOfTarget = Array.Empty<BoardLocation>();
                        BoardLocation[] smoothedAwayOfTarget = Array.Empty<BoardLocation>();
                        // awayOfTarget is the path without its final step, ending one cell short
                        // of the target. For example, [A,B,T] gives [A,B], paired with the
                        // smoothed path to B. A one-step path leaves both arrays empty. The lookup
                        // expects B to have its own entry in smoothedTarget, or the indexer
                        // throws.
                        if (unsmoothedArray.Length > 1) {
                            awayOfTarget = unsmoothedArray.SkipLast(1).ToArray();
                            if (awayOfTarget.Length >= 1) {
                                smoothedAwayOfTarget = smoothedTarget[awayOfTarget.Last()];
                            }
                        }

                        entity.AddReachableVia(unsmoothedArray, smoothed, awayOfTarget, smoothedAwayOfTarget);
                    }
                }
            }

            foreach (IApproachable8NeighborEntity entity in
                gameOrSimContext.GetEntities(
                GameMatcher.Approachable8Neighbor, SimMatcher.Approachable8Neighbor
            ).ToArray()) {
                entity.RemoveApproachable8Neighbor();
            }

            foreach ((BoardLocation target, BoardLocation[] onTargetPath) in approach) {
                var cell = target;
                var onTarget = onTargetPath;
                // Unlike ReachableVia, only cards receive the approach component.
                foreach (IGameOrSimEntity entity in gameOrSimContext._GetEntitiesWithBoardLocation(cell).Where(e => e.hasCard)) {
                    if (!entity.hasApproachable8Neighbor) {
                        BoardLocation[] awayOfTarget = System.Array.Empty<BoardLocation>();
                        if (onTarget.Length >= 1) {
                            // The far path is the smoothed route to the approach endpoint. The
                            // same smoothedTarget entry is needed, as above.
                            awayOfTarget = smoothedTarget[onTarget.Last()];
                        }
                        entity.AddApproachable8Neighbor(onTarget, awayOfTarget);
                    }
                }
            }

            foreach (IGameOrSimEntity entity in
                gameOrSimContext.GetEntities(
                GameMatcher.LineOfSightVia, SimMatcher.LineOfSightVia
            ).ToArray()) {
                entity.RemoveLineOfSightVia();
            }

            // These are candidate cells that are empty or hold only the hero. The Where is
            // deferred, so each card loop below queries occupancy again.
            IEnumerable<BoardLocation> boardLocations = BoardUtils.GetAll().Where(l => {
                HashSet<IGameOrSimEntity> cs = gameOrSimContext._GetCardsWithBoardLocation(l);
                return cs.Empty() || cs.Count == 1 && cs.First().isHero;
            });
            // Only non-hero cards that got ReachableVia above are considered.
            foreach (IGameOrSimEntity card in
                gameOrSimContext.GetEntities(
                GameMatcher.AllOf(GameMatcher.ReachableVia, GameMatcher.Card, GameMatcher.BoardLocation),
                SimMatcher.AllOf(SimMatcher.ReachableVia, SimMatcher.Card, SimMatcher.BoardLocation)
            ).ToArray()) {
                if (card.isHero) continue;
                BoardLocation cardBl = card.boardLocation.location;
                List<IGameOrSimEntity> nearbyWalls = new List<IGameOrSimEntity>();
                foreach (BoardLocation boardLocation in boardLocations) {
                    // The line-of-sight check treats a cell as open when it holds no cards or
                    // holds the hero.
                    if (BoardUtils.HasCardinalLineOfSight(boardLocation, cardBl, l => {
                        HashSet<IGameOrSimEntity> cs = gameOrSimContext._GetCardsWithBoardLocation(l);
                        if (!cs.Empty()) {
                            if (!cs.Any(e => e.isHero)) {
                                return false;
                            }
                        }
                        return true;
                    })) {
                        // Only a non-card board entity that itself got a ReachableVia can lend its
                        // path.
                        IGameOrSimEntity wall = gameOrSimContext
                            ._GetEntitiesWithBoardLocation(boardLocation)
                            .Where(
                                e => e.hasBoardLocationEntity
                                 && e.hasReachableVia
                                 && e.hasBoardLocation
                            ).FirstOrDefault();
                        if (wall != null) {
                            nearbyWalls.Add(wall);
                        }
                    }
                }

                if (!nearbyWalls.Empty()) {
                    // The card borrows the shortest raw path among the walls in line of sight; a
                    // tie keeps the earliest.
                    IGameOrSimEntity wall = nearbyWalls.MinBy(e => e.reachableVia.unsmoothedOnTargetPath.Count()).First();
                    card.AddLineOfSightVia(wall.reachableVia.unsmoothedOnTargetPath, wall.reachableVia.smoothedOnTargetPath);
                }
            }

            foreach (IGameOrSimEntity entity in
                gameOrSimContext.GetEntities(
                GameMatcher.LineOfSight8DirectionVia, SimMatcher.LineOfSight8DirectionVia
            ).ToArray()) {
                entity.RemoveLineOfSight8DirectionVia();
            }

            // Here every non-hero card on the board is considered, whether or not it has
            // ReachableVia.
            foreach (IGameOrSimEntity card in
                gameOrSimContext.GetEntities(
                GameMatcher.AllOf(GameMatcher.Card, GameMatcher.BoardLocation),
                SimMatcher.AllOf(SimMatcher.Card, SimMatcher.BoardLocation)
            ).ToArray()) {
                if (card.isHero) continue;
                BoardLocation cardBl = card.boardLocation.location;
                List<IGameOrSimEntity> nearbyWalls = new List<IGameOrSimEntity>();
                foreach (BoardLocation boardLocation in boardLocations) {
                    if (BoardUtils.HasDiagonalLineOfSight(boardLocation, cardBl, l => {
                        HashSet<IGameOrSimEntity> cs = gameOrSimContext._GetCardsWithBoardLocation(l);
                        if (!cs.Empty()) {
                            if (!cs.Any(e => e.isHero)) {
                                return false;
                            }
                        }
                        return true;
                    })) {
                        IGameOrSimEntity wall = gameOrSimContext
                            ._GetEntitiesWithBoardLocation(boardLocation)
                            .Where(
                                e => e.hasBoardLocationEntity
                                 && e.hasReachableVia
                                 && e.hasBoardLocation
                            ).FirstOrDefault();
                        if (wall != null) {
                            nearbyWalls.Add(wall);
                        }
                    }
                }

                {
                    // FirstOrDefault gives null when no wall has diagonal line of sight.
                    IGameOrSimEntity wall = nearbyWalls.MinBy(e => e.reachableVia.unsmoothedOnTargetPath.Count()).FirstOrDefault();
                    BoardLocation[] unsmoothed = null;
                    BoardLocation[] smoothed = null;
                    if (wall != null) {
                        (unsmoothed, smoothed) = (wall.reachableVia.unsmoothedOnTargetPath, wall.reachableVia.smoothedOnTargetPath);
                    }
 
                    if (card.hasLineOfSightVia) {
                        // The cardinal path from LineOfSightVia replaces the diagonal one only
                        // when strictly shorter, so on a tie the diagonal wall's path is kept.
                        if (unsmoothed == null || card.lineOfSightVia.unsmoothedPath.Length < unsmoothed.Length) {
                            (unsmoothed, smoothed) = (card.lineOfSightVia.unsmoothedPath, card.lineOfSightVia.smoothedPath);
                        }
                    }

                    // A card with neither a diagonal wall nor LineOfSightVia gets no
                    // LineOfSight8DirectionVia.
                    if (unsmoothed != null) {
                        card.AddLineOfSight8DirectionVia(unsmoothed, smoothed);
                    }
                }
            }
        }

        /// <summary>
        /// A cell is walkable when no card is on it or it is listed in ignore.
        /// </summary>
        public static TilePathNode[,] CreatePathGrid(IGameOrSimContext gameOrSimContext, BoardLocation[] ignore) {
            return SetupPathingNodes(
                l => {
                    if (
                        !gameOrSimContext._GetCardsWithBoardLocation(l).Empty() 
                        && !ignore.Contains(l)
                    ) {
                        return false;
                    }
                    return true;
                }
            );
        }

        /// <summary>
        /// The grid is indexed [col, row], while BoardLocation.Create takes row first.
        /// </summary>
        public static TilePathNode[,] SetupPathingNodes(Func<BoardLocation, bool> isTraversableF) {
            var pathingGrid = new TilePathNode[Invariants.BoardColumns, Invariants.BoardRows];
            for (int col = 0; col < Invariants.BoardColumns; col++) {
                for (int row = 0; row < Invariants.BoardRows; row++) {
                    BoardLocation bl = BoardLocation.Create(row, col);
                    pathingGrid[col, row] = new TilePathNode(isTraversableF(bl), bl);
                }
            }
            return pathingGrid;
        }
    }
}
