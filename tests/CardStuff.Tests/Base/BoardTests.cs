/*
 * Checks the 5 by 5 board geometry: stepping in directions, neighbor tests, index and wrap rules,
 * line of sight past blockers, and the room layouts read from their grids.
 */
using System;
using System.Linq;
using Base.Board;
using Xunit;

namespace CardStuff.Tests.Base
{
    public class BoardTests
    {
        [Fact]
        public void StepsAndDirectionsAgree()
        {
            var center = BoardLocation.Create(2, 2);
            // North lowers the row; SouthWest from (2,2) raises the row and lowers the column,
            // landing on (3,1).
            Assert.Equal(BoardLocation.Create(1, 2), center + BoardDirection.North);
            Assert.Equal(BoardLocation.Create(3, 1), center + BoardDirection.SouthWest);
            // Every direction from the center is one step away, so each is an 8-neighbor, and only
            // the non-diagonal ones are 4-neighbors.
            foreach (BoardDirection d in Enum.GetValues(typeof(BoardDirection)))
            {
                var next = center + d;
                Assert.Equal(d, BoardUtils.GetCardinalOrDiagonalDirection(center, next));
                Assert.Equal(!d.IsDiagonal(), BoardUtils.Are4Neighbors(center, next));
                Assert.True(BoardUtils.Are8Neighbors(center, next));
            }
        }

        [Fact]
        public void LocationsStayOnTheFiveByFiveBoard()
        {
            Assert.Throws<Exception>(() => BoardLocation.Create(5, 0));
            Assert.Equal(25, BoardUtils.GetAll().Distinct().Count());
            // Row-major: 2 * 5 + 3 = 13.
            Assert.Equal(13, BoardLocation.Create(2, 3).ToInt());
            // Row 7 wraps to 2 and column -1 wraps to 4.
            Assert.Equal(BoardLocation.Create(2, 4), BoardUtils.WrapToValidLocation(BoardLocation.CreateUnsafe(7, -1)));
            // A corner has two 4-neighbors, listed with the row step before the column step.
            Assert.Equal(new[] { (1, 0), (0, 1) }, BoardUtils.Get4Neighbors(BoardLocation.Create(0, 0)).Select(l => (l.Row, l.Col)));
        }

        [Fact]
        public void LineOfSightStopsAtBlockers()
        {
            var from = BoardLocation.Create(0, 0);
            // The predicate fails on columns 0 and 3, the two ends, yet sight holds, so only the
            // tiles strictly between them are tested.
            Assert.True(BoardUtils.HasCardinalLineOfSight(from, BoardLocation.Create(0, 3), l => l.Col % 3 != 0));
            Assert.False(BoardUtils.HasCardinalLineOfSight(from, BoardLocation.Create(0, 3), l => l.Col != 2));
            // (1,3) shares neither row nor column with (0,0), so there is no cardinal line even
            // when nothing blocks.
            Assert.False(BoardUtils.HasCardinalLineOfSight(from, BoardLocation.Create(1, 3), l => true));
            // Only the start fails the predicate here, so the diagonal check skips it too; a
            // blocker at (2,2) cuts the line.
            Assert.True(BoardUtils.HasDiagonalLineOfSight(from, BoardLocation.Create(3, 3), l => l.Row != 0));
            Assert.False(BoardUtils.HasDiagonalLineOfSight(from, BoardLocation.Create(3, 3), l => l != BoardLocation.Create(2, 2)));
        }

        [Fact]
        public void RoomLayoutsReadTheirGrids()
        {
            var small = BaseRoomConfigs.Configs["roomSmall"];
            Assert.Equal(BoardLocation.Create(4, 2), small.HeroLocation);
            Assert.Equal(BoardLocation.Create(1, 2), small.PrimaryDoorLocation);
            Assert.Equal(new[] { BoardLocation.Create(1, 1), BoardLocation.Create(1, 3) }, small.SecondaryDoorLocations);
            // The small room's grid holds 13 wall props.
            Assert.Equal(13, small.Props.Count(p => p.Item1.BaseID == "wall"));

            // Seed 3 gives two different configs of the requested size, and the same seed gives
            // the same pair again.
            var (a, b) = BaseRoomConfigs.Take2(RoomSize.Medium, new MyRandom(3));
            Assert.NotEqual(a.ID, b.ID);
            Assert.Equal(RoomSize.Medium, a.Size);
            Assert.Equal(RoomSize.Medium, b.Size);
            Assert.Equal((a, b), BaseRoomConfigs.Take2(RoomSize.Medium, new MyRandom(3)));
        }
    }
}
