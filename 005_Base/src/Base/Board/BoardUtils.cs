/*
 * Static grid helpers for a board of Invariants.BoardRows by Invariants.BoardColumns squares, with
 * rows growing southward and columns growing eastward. Neighbor enumeration and GetAll build
 * BoardLocation values and keep only those that pass IsValid. The direction methods map a pair of
 * locations to a BoardDirection, and the row and column diff tables turn a direction back into a
 * one-square step. The line-of-sight checks combine these: they test alignment, pick a direction,
 * then walk square by square, asking a caller-supplied predicate about each square in between. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Base.Utils;
using Godot;

namespace Base.Board
{
    public static class BoardUtils
    {
        /// <summary>
        /// Yields on-board orthogonal neighbors in the order north, south, west, east; a corner
        /// square yields two and an edge square three.
        /// </summary>
        public static IEnumerable<BoardLocation> Get4Neighbors(this BoardLocation location)
        {
            if(IsValid(location.Row - 1, location.Col))
                yield return BoardLocation.Create(location.Row - 1, location.Col);
            if(IsValid(location.Row + 1, location.Col))
                yield return BoardLocation.Create(location.Row + 1, location.Col);
            if(IsValid(location.Row, location.Col - 1))
                yield return BoardLocation.Create(location.Row, location.Col - 1);
            if(IsValid(location.Row, location.Col + 1))
                yield return BoardLocation.Create(location.Row, location.Col + 1);
        }

        /// <summary>
        /// Yields the four orthogonal neighbors first, then the diagonals in the order NW, SW, SE,
        /// NE, skipping squares off the board; unlike Get4Neighbors this is not an extension
        /// method.
        /// </summary>
        public static IEnumerable<BoardLocation> Get8Neighbors(BoardLocation location)
        {
            if(IsValid(location.Row - 1, location.Col))
                yield return BoardLocation.Create(location.Row - 1, location.Col);
            if(IsValid(location.Row + 1, location.Col))
                yield return BoardLocation.Create(location.Row + 1, location.Col);
            if(IsValid(location.Row, location.Col - 1))
                yield return BoardLocation.Create(location.Row, location.Col - 1);
            if(IsValid(location.Row, location.Col + 1))
                yield return BoardLocation.Create(location.Row, location.Col + 1);
            if(IsValid(location.Row - 1, location.Col - 1))
                yield return BoardLocation.Create(location.Row - 1, location.Col - 1);
            if(IsValid(location.Row + 1, location.Col - 1))
                yield return BoardLocation.Create(location.Row + 1, location.Col - 1);
            if(IsValid(location.Row + 1, location.Col + 1))
                yield return BoardLocation.Create(location.Row + 1, location.Col + 1);
            if(IsValid(location.Row - 1, location.Col + 1))
                yield return BoardLocation.Create(location.Row - 1, location.Col + 1);
        }

        /// <summary>
        /// True only for squares one step apart horizontally or vertically; a location compared
        /// with itself gives false.
        /// </summary>
        public static bool Are4Neighbors(BoardLocation a, BoardLocation b)
        {
            var dcol = Math.Abs(a.Col - b.Col);
            var drow = Math.Abs(a.Row - b.Row);
            return dcol == 1 && drow == 0 || dcol == 0 && drow == 1;
        }

        /// <summary>
        /// Adds one-step diagonal contact to the Are4Neighbors test; a location is still not its
        /// own neighbor.
        /// </summary>
        public static bool Are8Neighbors(BoardLocation a, BoardLocation b)
        {
            var dcol = Math.Abs(a.Col - b.Col);
            var drow = Math.Abs(a.Row - b.Row);
            return dcol == 1 && drow == 0 || dcol == 0 && drow == 1 || dcol == 1 && drow == 1;
        }

        /// <summary>
        /// Compares row and column distances; identical locations count as on a diagonal (0 equals
        /// 0), though HasDiagonalLineOfSight still returns false for them.
        /// </summary>
        public static bool AreOnDiagonal(BoardLocation a, BoardLocation b)
        {
            var dcol = Math.Abs(a.Col - b.Col);
            var drow = Math.Abs(a.Row - b.Row);
            return Math.Abs(dcol) == Math.Abs(drow);
        }

        /// <summary>
        /// Column difference is tested before row difference, so for a diagonal pair such as a at
        /// (0,0) and b at (1,1) the result is East. Throws when a and b are the same square.
        /// </summary>
        public static BoardDirection GetCardinalDirection(BoardLocation a, BoardLocation b)
        {
            if(a.Col > b.Col)
                return BoardDirection.West;
            if(a.Col < b.Col)
                return BoardDirection.East;
            if(a.Row < b.Row)
                return BoardDirection.South;
            if(a.Row > b.Row)
                return BoardDirection.North;
            throw new Exception("Cannot calculate board direction");
        }

        /// <summary>
        /// Both row and column must differ: a pair on the same row or column, or two identical
        /// locations, throws. Rows grow southward, so a smaller b.Row means North.
        /// </summary>
        public static BoardDirection GetDiagonalDirection(BoardLocation a, BoardLocation b)
        {
            if(a.Col < b.Col && a.Row > b.Row)
                return BoardDirection.NorthEast;
            if(a.Col < b.Col && a.Row < b.Row)
                return BoardDirection.SouthEast;
            if(a.Col > b.Col && a.Row < b.Row)
                return BoardDirection.SouthWest;
            if(a.Col > b.Col && a.Row > b.Row)
                return BoardDirection.NorthWest;
            throw new Exception("Cannot calculate board direction");
        }

        /// <summary>
        /// Diagonal cases are tested first, so any pair that differs on both axes gets a diagonal
        /// even when it is off the exact diagonal: a at (0,0) and b at (2,1) gives SouthEast. Only
        /// identical locations throw.
        /// </summary>
        public static BoardDirection GetCardinalOrDiagonalDirection(BoardLocation a, BoardLocation b)
        {
            if(a.Col < b.Col && a.Row > b.Row)
                return BoardDirection.NorthEast;
            if(a.Col < b.Col && a.Row < b.Row)
                return BoardDirection.SouthEast;
            if(a.Col > b.Col && a.Row < b.Row)
                return BoardDirection.SouthWest;
            if(a.Col > b.Col && a.Row > b.Row)
                return BoardDirection.NorthWest;

            if(a.Col > b.Col)
                return BoardDirection.West;
            if(a.Col < b.Col)
                return BoardDirection.East;
            if(a.Row < b.Row)
                return BoardDirection.South;
            if(a.Row > b.Row)
                return BoardDirection.North;
            throw new Exception("Cannot calculate board direction");
        }

        /// <summary>
        /// Row-major order, so locations come out in ascending GetSortIndex.
        /// </summary>
        public static IEnumerable<BoardLocation> GetAll()
        {
            for(var r = 0; r < Invariants.BoardRows; r++)
            for(var c = 0; c < Invariants.BoardColumns; c++)
                yield return BoardLocation.Create(r, c);
        }

        /// <summary>
        /// Column step per direction, with east positive; the default branch gives 0 for values
        /// outside the eight members.
        /// </summary>
        public static int GetBoardDirectionColDiff(BoardDirection d)
        {
            switch(d)
            {
                case BoardDirection.North: return 0;
                case BoardDirection.NorthEast: return 1;
                case BoardDirection.East: return 1;
                case BoardDirection.SouthEast: return 1;
                case BoardDirection.South: return 0;
                case BoardDirection.SouthWest: return -1;
                case BoardDirection.West: return -1;
                case BoardDirection.NorthWest: return -1;
                default: return 0;
            }
        }

        /// <summary>
        /// Row step per direction, with south positive, matching the row sign that
        /// GetCardinalDirection and GetDiagonalDirection use.
        /// </summary>
        public static int GetBoardDirectionRowDiff(BoardDirection d)
        {
            switch(d)
            {
                case BoardDirection.North: return -1;
                case BoardDirection.NorthEast: return -1;
                case BoardDirection.East: return 0;
                case BoardDirection.SouthEast: return 1;
                case BoardDirection.South: return 1;
                case BoardDirection.SouthWest: return 1;
                case BoardDirection.West: return 0;
                case BoardDirection.NorthWest: return -1;
                default: return 0;
            }
        }

        /// <summary>
        /// Row-major flat index: row 2, col 3 gives 3 + 2 * BoardColumns. Indices are unique only
        /// for valid locations.
        /// </summary>
        public static int GetSortIndex(this BoardLocation l)
        {
            return l.Col + l.Row * Invariants.BoardColumns;
        }

        public static float GetSortIndex0To1(BoardLocation l)
        {
            // Adding 0f forces float division; valid locations map into [0, 1), and the last
            // square gives (N - 1) / N for N squares.
            return (l.Col + l.Row * Invariants.BoardColumns) / (Invariants.BoardColumns * Invariants.BoardRows + 0f);
        }


        public static bool IsValid(BoardLocation l)
        {
            return IsValid(l.Row, l.Col);
        }

        public static bool IsValid(int row, int col)
        {
            // Upper bounds are exclusive, so row BoardRows is already off the board.
            return row >= 0 && col >= 0 && row < Invariants.BoardRows && col < Invariants.BoardColumns;
        }

        public static Vector2 GetVectorDistance(this BoardLocation a, BoardLocation b)
        {
            // Vector from a to b: x is the column change and y the row change, so b south of a
            // gives a positive y.
            return new Vector2(b.Col - a.Col, b.Row - a.Row);
        }

        public static int GetManhattenDistance(BoardLocation a, BoardLocation b)
        {
            return Math.Abs(a.Row - b.Row) + Math.Abs(a.Col - b.Col);
        }

        public static bool AreOnSameRowOrCol(BoardLocation a, BoardLocation b)
        {
            return a.Row == b.Row || a.Col == b.Col;
        }

        public static bool AreOnSameRow(BoardLocation a, BoardLocation b)
        {
            return a.Row == b.Row;
        }

        public static bool AreOnSameCol(BoardLocation a, BoardLocation b)
        {
            return a.Col == b.Col;
        }

        /// <summary>
        /// Walks from from toward to in at most four steps. The loop checks for to before each
        /// move, so a target five or more squares away yields false. Only squares strictly between
        /// the ends are passed to isTraversableF; neither end is tested.
        /// </summary>
        public static bool HasCardinalLineOfSight(BoardLocation from, BoardLocation to, Func<BoardLocation, bool> isTraversableF)
        {
            if(!AreOnSameRowOrCol(from, to))
                return false;

            // Identical from and to make GetCardinalDirection throw, and the catch turns that, and
            // any exception from isTraversableF, into false.
            try
            {
                var d = BoardUtils.GetCardinalDirection(from, to);
                var current = from;
                for(var i = 0; i < 5; i++)
                {
                    if(current == to)
                        return true;
                    if(current != from && !isTraversableF(current))
                        return false;
                    current = current + d;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Uses the same walk as HasCardinalLineOfSight along a diagonal, with the same four-step
        /// reach and the same false result for identical locations.
        /// </summary>
        public static bool HasDiagonalLineOfSight(BoardLocation from, BoardLocation to, Func<BoardLocation, bool> isTraversableF)
        {
            if(!AreOnDiagonal(from, to))
                return false;

            try
            {
                var d = BoardUtils.GetDiagonalDirection(from, to);
                var current = from;
                for(var i = 0; i < 5; i++)
                {
                    if(current == to)
                        return true;
                    if(current != from && !isTraversableF(current))
                        return false;
                    current = current + d;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        public static bool IsOnBorder(BoardLocation l)
        {
            return l.Col == 0 || l.Row == 0 || l.Col == Invariants.BoardColumns - 1 || l.Row == Invariants.BoardRows - 1;
        }

        public static bool IsInCenter(BoardLocation l)
        {
            // Integer division picks the middle for odd sizes; for even sizes it picks the square
            // just past the midpoint, e.g. 4 columns gives col 2.
            return l.Col == Invariants.BoardColumns / 2 && l.Row == Invariants.BoardRows / 2;
        }

        public static BoardLocation WrapToValidLocation(BoardLocation l)
        {
            // C# % keeps the sign of the dividend, so -1 % N is -1, and the lines below add N to
            // give N - 1. Any magnitude wraps: col BoardColumns + 2 gives 2.
            var col = l.Col % Invariants.BoardColumns;
            var row = l.Row % Invariants.BoardRows;
            col = col < 0 ? col + Invariants.BoardColumns : col;
            row = row < 0 ? row + Invariants.BoardRows : row;
            return BoardLocation.Create(row, col);
        }
    }
}
