/*
 * Builds walkability grids for the board from which tiles hold cards, runs A* searches over them,
 * and writes the results onto entities as ReachableVia, Approachable8Neighbor and LineOfSightVia
 * components. CalculatePath answers a single start-to-target query. RecalculateReachableVia
 * searches from the hero to every board location with cardinal moves only, then fills three
 * components in sequence: reachable paths, approach paths that end next to a card, and
 * line-of-sight paths for cards. The line-of-sight phase reads the ReachableVia components written
 * earlier in the same call, so the phase order matters. Grids are indexed [col, row].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Pathfinding;
using Base.Utils;
using Pathfinding;

namespace CardStuff.Service
{
    using MoreLinq.Extensions;
    public static class PathService
    {
        /// <summary>
        /// Iterates the array from GetEntities rather than the live group, because removing the
        /// component takes each entity out of the group. Assumes the context is a GameContext;
        /// otherwise the as-cast yields null.
        /// </summary>
        public static void ResetReachableVia(IGameOrSimContext gameOrSimContext)
        {
            foreach (var entity in (gameOrSimContext as GameContext).GetGroup(GameMatcher.ReachableVia).GetEntities())
            {
                entity.RemoveReachableVia();
            }
        }
        
        /// <summary>
        /// Packs walkability into an int, one bit per tile, visiting dimension 0 in the outer loop.
        /// Example: a 2x2 grid with only [0,1] blocked sets bits 0, 2 and 3, giving 13. C# masks
        /// int shift counts to five bits, so tiles past the 32nd fold back onto the low bits.
        /// </summary>
        public static int CreatePathHash(TilePathNode[,] grid)
        {
            int bitIndex = 0;
            int flag = 0;

            var upperBound0 = grid.GetUpperBound(0);
            var upperBound1 = grid.GetUpperBound(1);

            for (int i = grid.GetLowerBound(0); i <= upperBound0; i++)
            {
                for (int j = grid.GetLowerBound(1); j <= upperBound1; j++)
                {
                    var tilePathNode = grid[i, j];
                    flag |= (tilePathNode.isWalkable ? 1 : 0) << bitIndex++;
                }
            }

            return flag;
        }

        /// <summary>
        /// Returns the node sequence including the start tile, or null when no path exists.
        /// </summary>
        public static TilePathNode[] CalculatePath(
            this IGameOrSimContext gameOrSimContext,
            BoardLocation start, BoardLocation target,
            bool smooth, bool allowCardinals, bool allowDiagonals, PathPreference preference,
            params BoardLocation[] ignore
            )
        {
            // The start is added to the ignore list so that whatever stands on it does not block
            // its own path.
            var pathingGrid = CreatePathGrid(gameOrSimContext, new BoardLocation[] { start }.Concat(ignore).ToArray());
            var solver = new SpatialAStar<TilePathNode, PathfinderContext>(pathingGrid);

            // As in the reachability search, the target itself may be occupied.
            var context = new PathfinderContext(start, target, ignoreTargetNotTraversable: true);
            // Coordinates are passed column first, matching the [col, row] layout of the grid.
            var path = solver.Search(
                context.Start.Col, context.Start.Row,
                context.Finish.Col, context.Finish.Row,
                context,
                allowCardinals: allowCardinals, allowDiagonals: allowDiagonals, preference: preference);

            if (path != null)
            {
                if (smooth)
                {
                    // Smoothing reuses the same grid and context, so it sees the same blocked
                    // tiles and the same allowance for an occupied target.
                    return PathSmoothing.Smooth(pathingGrid, path, context).ToArray();
                }
                else
                {
                    return path.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// A caller may pass a prebuilt grid; otherwise one is built in which only the hero's tile
        /// is exempt from blocking.
        /// </summary>
        public static void RecalculateReachableVia(
            this IGameOrSimContext gameOrSimContext,
            TilePathNode[,] pathingGrid = null
            )
        {
            var heroLocation = gameOrSimContext.HeroEntity.boardLocation.location;

            if (pathingGrid == null)
            {
                pathingGrid = CreatePathGrid(gameOrSimContext, new BoardLocation[] { heroLocation });
            }

            // One solver instance serves every search in this call, all over the same grid.
            var solver = new SpatialAStar<TilePathNode, PathfinderContext>(pathingGrid);

            var allLocations = BoardUtils.GetAll();
            var allPathsCardinalOnly = new List<(BoardLocation Target, BoardLocation[] Path)>();
            var allPaths = new List<(BoardLocation Target, BoardLocation[] Path)>();
            var cardinalSmoothPathMap = new Dictionary<BoardLocation, BoardLocation[]>();
            foreach (BoardLocation target in allLocations)
            {
                var cardinalOnlyContext = new PathfinderContext(heroLocation, target, ignoreTargetNotTraversable: true);
                var cardinalOnlyPath = solver.Search(
                    cardinalOnlyContext.Start.Col, cardinalOnlyContext.Start.Row,
                    cardinalOnlyContext.Finish.Col, cardinalOnlyContext.Finish.Row,
                    cardinalOnlyContext,
                    allowCardinals: true, allowDiagonals: false);
                if (cardinalOnlyPath != null)
                {
                    // Skip(1) drops the hero's own tile, so a target next to the hero gets a
                    // one-element path, and the hero's own location gets an empty one.
                    allPathsCardinalOnly.Add((target, cardinalOnlyPath.Skip(1).Select(tpn => tpn.location).ToArray()));

                    var cardinalOnlySmoothedPath = PathSmoothing.Smooth(pathingGrid, cardinalOnlyPath, cardinalOnlyContext);
                    // Dictionary.Add throws on a repeated key, so this relies on GetAll yielding
                    // each location once.
                    cardinalSmoothPathMap.Add(
                        target, 
                        cardinalOnlySmoothedPath
                            .Skip(1)
                            .Select(tpn => tpn.location)
                            .ToArray()
                        );
                }

                // Holds a path from the hero to a tile from which the target is 8-adjacent,
                // excluding the target itself; it stays null when no such tile can be reached.
                LinkedList<TilePathNode> heroToTargetPath = null;
                if (cardinalOnlyPath != null)
                {
                    // A count of two or fewer means the target is the hero's tile or an orthogonal
                    // neighbour of it, so no movement is needed.
                    if (cardinalOnlyPath.Count() <= 2)
                    {
                        heroToTargetPath = new LinkedList<TilePathNode>();
                    }
                    else if (BoardUtils.Are8Neighbors(heroLocation, target))
                    {
                        heroToTargetPath = new LinkedList<TilePathNode>();
                    }
                    else
                    {
                        // Drops the target so the path ends on the orthogonal neighbour before it.
                        // If the tile one step earlier already touches the target diagonally, that
                        // step is cut too. Example: for A, B, C, T with B diagonal to T, the
                        // result ends at B.
                        heroToTargetPath = new LinkedList<TilePathNode>(cardinalOnlyPath.SkipLast(1));
                        if (cardinalOnlyPath.Count() > 2)
                        {
                            if (BoardUtils.Are8Neighbors(target, cardinalOnlyPath.SkipLast(2).Last().location))
                            {
                                heroToTargetPath = new LinkedList<TilePathNode>(cardinalOnlyPath.SkipLast(2));
                            }
                        }
                    }
                }
                else
                {
                    // The target counts as passable, so if any orthogonal neighbour were reachable
                    // the target would be as well. Only the diagonal-only neighbours are therefore
                    // searched as approach tiles.
                    var eightNeighborPaths = BoardUtils.Get8Neighbors(target)
                        .Except(BoardUtils.Get4Neighbors(target))
                        .Select(c =>
                        {
                            var context = new PathfinderContext(heroLocation, c, ignoreTargetNotTraversable: true);
                            var path = solver.Search(
                                context.Start.Col, context.Start.Row,
                                context.Finish.Col, context.Finish.Row,
                                context,
                                allowCardinals: true, allowDiagonals: false);
                            return path;
                        })
                        .Where(p => p != null)
                        .ToList();
                    if (eightNeighborPaths.Count > 0)
                    {
                        // MoreLinq's MinBy yields every path tied for the minimum length, and
                        // First takes one of them. This path keeps its last node, because it ends
                        // on the approach tile and not on the target.
                        var shortestPath = eightNeighborPaths.MinBy(p => p.Count).First();
                        heroToTargetPath = new LinkedList<TilePathNode>(shortestPath);
                    }
                }

                if (heroToTargetPath != null)
                {
                    // Skip(1) removes the hero's tile; an empty array means the hero is already
                    // adjacent.
                    allPaths.Add((target, heroToTargetPath.Skip(1).Select(tpn => tpn.location).ToArray()));
                }
            }

            // Clearing first keeps components from an earlier board from surviving where a
            // location is no longer reachable.
            ResetReachableVia(gameOrSimContext);

            foreach ((BoardLocation location, BoardLocation[] path) in allPathsCardinalOnly)
            {
                var pathEntities = gameOrSimContext
                    ._GetEntitiesWithBoardLocation(location)
                    .Where(e => e.hasCard || e.hasBoardLocationEntity)
                    ;
                foreach (var entity in pathEntities)
                {
                    // Adding a component the entity already has would throw, so only the first
                    // entry for an entity is used.
                    if (!entity.hasReachableVia)
                    {
                        // Despite its name, this is a copy of the unsmoothed cardinal path; the
                        // smoothed one is read from the map.
                        var smoothedPath = path.ToArray();
                        var cardinalSmoothedPath = cardinalSmoothPathMap[location];
                        var partialUnsmoothedPath = Array.Empty<BoardLocation>();
                        var partialSmoothedPath = Array.Empty<BoardLocation>();
                        // The partial path stops one tile short of the target, and its smoothed
                        // form is looked up by that tile. Example: for B, C, T the partial path is
                        // B, C and is smoothed via map[C]. For a one-step path both stay empty.
                        if (smoothedPath.Length > 1)
                        {
                            partialUnsmoothedPath = path.SkipLast(1).ToArray();
                            if (partialUnsmoothedPath.Length >= 1)
                            {
                                // Relies on every tile of a found path having its own map entry
                                // from its own search.
                                partialSmoothedPath = cardinalSmoothPathMap[partialUnsmoothedPath.Last()];
                            }
                        }
                        entity.AddReachableVia(smoothedPath, cardinalSmoothedPath, partialUnsmoothedPath, partialSmoothedPath);
                    }
                }
            }

            // Approach data is cleared before being rewritten for the current board.
            foreach (var approachableCardEntity in (gameOrSimContext as GameContext).GetGroup(GameMatcher.Approachable8Neighbor).GetEntities())
            {
                approachableCardEntity.RemoveApproachable8Neighbor();
            }
            foreach ((BoardLocation location, BoardLocation[] path) in allPaths)
            {
                var pathEntities = gameOrSimContext._GetEntitiesWithBoardLocation(location).Where(e => e.hasCard);
                foreach (var entity in pathEntities)
                {
                    if (!entity.hasApproachable8Neighbor)
                    {
                        var neighbor4ApproachableCardLocations = Array.Empty<BoardLocation>();
                        // The smoothed cardinal path to the approach tile, which is the last tile
                        // of the approach path; it stays empty when the hero is already adjacent.
                        if (path.Length >= 1)
                        {
                            neighbor4ApproachableCardLocations = cardinalSmoothPathMap[path.Last()];
                        }
                        entity.AddApproachable8Neighbor(path, neighbor4ApproachableCardLocations);
                    }
                }
            }

            // Line-of-sight data is rebuilt from scratch as well.
            foreach (var lineOfSightEntity in (gameOrSimContext as GameContext).GetGroup(GameMatcher.LineOfSightVia).GetEntities())
            {
                lineOfSightEntity.RemoveLineOfSightVia();
            }

            // A lazy query: it is re-evaluated for every card in the loop below, so the card
            // lookups repeat each time. A tile counts as open when it holds no cards or only the
            // hero.
            var openLocations = BoardUtils.GetAll()
                .Where(l =>
                {
                    var cards = gameOrSimContext._GetCardsWithBoardLocation(l);
                    if (cards.Empty())
                    {
                        return true;
                    }
                    if (cards.Count == 1 && cards.First().isHero)
                    {
                        return true;
                    }
                    return false;
                })
                ;

            // Only cards that got ReachableVia above are considered, so this phase must run after
            // that one.
            foreach (GameEntity card in (gameOrSimContext as GameContext).GetGroup(GameMatcher.AllOf(GameMatcher.ReachableVia, GameMatcher.Card, GameMatcher.BoardLocation)))
            {
                if (!card.isHero)
                {
                    var from = card.boardLocation.location;
                    var reachableEntitiesWithOrthogonalLineOfSight = new List<IGameOrSimEntity>();
                    foreach (var reachableLocation in openLocations)
                    {
                        // The predicate reports a tile clear when it is empty or holds the hero,
                        // and blocked when it holds cards and none of them is the hero.
                        if (BoardUtils.HasCardinalLineOfSight(reachableLocation, from, l =>
                        {
                            var cards = gameOrSimContext._GetCardsWithBoardLocation(l);
                            if (!cards.Empty())
                            {
                                if (!cards.Any(e => e.isHero))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }))
                        {
                            // Picks an entity on the open tile that carries BoardLocationEntity
                            // and a ReachableVia path, so only tiles the hero can reach qualify.
                            var entityAtReachableLocation = gameOrSimContext._GetEntitiesWithBoardLocation(reachableLocation)
                                .Where(e => e.hasBoardLocationEntity && e.hasReachableVia && e.hasBoardLocation)
                                .FirstOrDefault()
                                ;
                            if (entityAtReachableLocation != null)
                            {
                                reachableEntitiesWithOrthogonalLineOfSight.Add(entityAtReachableLocation);
                            }
                        }
                    }
                    if (!reachableEntitiesWithOrthogonalLineOfSight.Empty())
                    {
                        // Chooses the tile with the shortest unsmoothed path; on a tie MinBy keeps
                        // several and First takes one. That tile's paths are copied onto the card.
                        var closestReachableEntity = reachableEntitiesWithOrthogonalLineOfSight
                            .MinBy(e => e.reachableVia.unsmoothedOnTargetPath.Count())
                            .First();
                        var reachableEntitiesLOS = closestReachableEntity.reachableVia;
                        card.AddLineOfSightVia(reachableEntitiesLOS.unsmoothedOnTargetPath, reachableEntitiesLOS.smoothedOnTargetPath);
                    }
                }
            }
        }

        /// <summary>
        /// A tile is traversable when the context reports no cards on it, or when it is in the
        /// ignore list.
        /// </summary>
        public static TilePathNode[,] CreatePathGrid(IGameOrSimContext gameOrSimContext, params BoardLocation[] ignore)
        {
            Func<BoardLocation, bool> isTraversableF = l =>
            {
                if (!gameOrSimContext._GetCardsWithBoardLocation(l).Empty())
                {
                    if (!ignore.Contains(l))
                    {
                        return false;
                    }
                }
                return true;
            };
            return SetupPathingNodes(isTraversableF);
        }

        /// <summary>
        /// The grid is indexed [col, row], but BoardLocation.Create takes the row first, so the two
        /// orders must not be swapped.
        /// </summary>
        public static TilePathNode[,] SetupPathingNodes(Func<BoardLocation, bool> isTraversableF)
        {
            /* create graph out of plan path nodes */
            var map = new TilePathNode[Invariants.BoardColumns, Invariants.BoardRows];
            for (int col = 0; col < Invariants.BoardColumns; col++)
            {
                for (int row = 0; row < Invariants.BoardRows; row++)
                {
                    var tp = BoardLocation.Create(row, col);
                    map[col, row] = new TilePathNode(
                        isTraversableF(tp),
                        tp
                        );
                }
            }
            return map;
        }
    }
}
