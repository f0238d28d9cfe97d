/*
 * Checks that MyRandom is fully determined by its seed and that its ranges, shuffles and picks
 * stay in bounds.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CardStuff.Tests.Base
{
    public class MyRandomTests
    {
        /// <summary>
        /// Takes one draw of each kind in a fixed order, so two generators match only if their
        /// whole sequences match.
        /// </summary>
        static object[] Draws(MyRandom r) =>
            new object[] { r.Range(0, 1000), r.Range(), r.Range(2f, 5f), r.Chance(0.5f), r.SpawnSeed(), new[] { 1, 2, 3, 4, 5 }.Shuffle(r).ToArray() };

        [Fact]
        public void SameSeedGivesSameSequence()
        {
            Assert.Equal(Draws(new MyRandom(7)), Draws(new MyRandom(7)));
            Assert.NotEqual(Draws(new MyRandom(7)), Draws(new MyRandom(8)));
        }

        [Fact]
        public void DerivedSeedsAreStableAndDistinct()
        {
            // The extension and the static form give the same seed, while changing the base, the
            // extra value or their count gives a new one, none equal to the base 5.
            Assert.Equal(MyRandom.DeriveSeed(5, 1), 5.DeriveSeed(1));
            Assert.Equal(MyRandom.DeriveSeed(5, 1, 2), MyRandom.DeriveSeed(5, 1, 2));
            var seeds = new[] { MyRandom.DeriveSeed(5, 1), MyRandom.DeriveSeed(5, 2), MyRandom.DeriveSeed(6, 1), MyRandom.DeriveSeed(5, 1, 2), 5 };
            Assert.Equal(seeds.Length, seeds.Distinct().Count());
        }

        [Fact]
        public void RangesAndPicksStayInBounds()
        {
            var r = new MyRandom(1);
            // 300 draws from Range(0, 3) yield only 0, 1 and 2, so the int upper bound is
            // excluded.
            var ints = Enumerable.Range(0, 300).Select(_ => r.Range(0, 3)).Distinct().OrderBy(i => i);
            Assert.Equal(new[] { 0, 1, 2 }, ints);
            Assert.All(Enumerable.Range(0, 300).Select(_ => r.Range(-0.1f, 0.1f)), f => Assert.InRange(f, -0.1f, 0.1f));

            var list = new List<int> { 1, 2, 3, 4, 5, 6 };
            // ShuffleInPlace returns the very list it was given, reordered but with the same
            // members.
            Assert.Same(list, list.ShuffleInPlace(r));
            Assert.NotEqual(new[] { 1, 2, 3, 4, 5, 6 }, list);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, list.OrderBy(i => i));
            // Removes and returns one matching element, or null when nothing matches.
            var even = list.TryRemoveRandom(r, i => i % 2 == 0);
            // even is a nullable int, so a null result would fail this check as well.
            Assert.True(even % 2 == 0);
            Assert.DoesNotContain(even.Value, list);
            Assert.Equal(5, list.Count);
            Assert.Null(list.TryRemoveRandom(r, i => i > 6));
        }
    }
}
