/*
 * Tests for the sequential and random collections. CollectionBySequence is stepped by Next and
 * read through Actual, with wrapping controlled by the constructor flag; FromStart and a new
 * Source each restart it. RandomCollection is checked for a once-per-cycle order, no repeat across
 * a cycle border, repeated values, and the default result after Clear or an empty source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvtaDor.Collections;
using Xunit;

namespace EvtaDor.Tests
{
    public class CollectionsTests
    {
        /// <summary>
        /// Walk calls Next up to n times, stops at the first false, and records Actual after each
        /// true.
        /// </summary>
        static List<string> Walk(CollectionBySequence<string> c, int n)
        {
            var seen = new List<string>();
            for (int i = 0; i < n && c.Next(); i++)
                seen.Add(c.Actual);
            return seen;
        }

        [Fact]
        public void CollectionBySequenceWalksInOrderAndWrapsWithReload()
        {
            var c = new CollectionBySequence<string> { Source = new List<string> { "a", "b", "c" } };
            // The default constructor wraps: after "c", Next starts again at "a".
            Assert.Equal(new[] { "a", "b", "c", "a", "b" }, Walk(c, 5));
        }

        [Fact]
        public void CollectionBySequenceStopsWithoutReloadAndRestartsOnNewSourceOrFromStart()
        {
            // With false, Next returns false after the last item and Actual stays on "b".
            var c = new CollectionBySequence<string>(false) { Source = new List<string> { "a", "b" } };
            Assert.Equal(new[] { "a", "b" }, Walk(c, 5));
            Assert.False(c.Next());
            Assert.Equal("b", c.Actual);

            c.FromStart();
            Assert.Equal(new[] { "a", "b" }, Walk(c, 5));

            // Assigning a new Source restarts the walk at its first item.
            c.Source = new List<string> { "x", "y" };
            Assert.Equal(new[] { "x", "y" }, Walk(c, 5));
        }

        [Fact]
        public void RandomCollectionGivesEveryItemOncePerCycle()
        {
            var items = new List<int> { 1, 2, 3, 4 };
            var r = new RandomCollection<int> { Source = items };
            // Four draws, sorted, must equal the source exactly, so each item comes once per
            // cycle, and HasNext is false afterwards.
            Assert.Equal(items, Enumerable.Range(0, 4).Select(_ => r.Next()).OrderBy(i => i));
            Assert.False(r.HasNext);
        }

        [Fact]
        public void RandomCollectionNeverRepeatsAcrossCycleBorderAndClearEmptiesIt()
        {
            var r = new RandomCollection<int> { Source = new List<int> { 1, 2, 3 } };
            int last = 0;
            // Over 200 cycles of three draws, each cycle holds three distinct values, and its
            // first draw never equals the previous cycle's last one.
            for (int cycle = 0; cycle < 200; cycle++)
            {
                var picks = Enumerable.Range(0, 3).Select(_ => r.Next()).ToList();
                Assert.NotEqual(last, picks[0]);
                Assert.Equal(3, picks.Distinct().Count());
                last = picks[2];
            }

            // After Clear, IsReady is false and Next gives default(int), which is 0.
            r.Clear();
            Assert.False(r.IsReady);
            Assert.Equal(0, r.Next());
        }

        [Fact]
        public void RandomCollectionWithARepeatedValueKeepsGoingAndEmptySourceGivesDefault()
        {
            var r = new RandomCollection<int> { Source = new List<int> { 1, 1, 2 } };
            // The walk runs on a task with a 5-second Wait, so a Next that never returns on
            // duplicate values fails the test instead of hanging; two cycles of {1, 1, 2} give
            // four 1s and two 2s.
            var walk = Task.Run(() => Enumerable.Range(0, 6).Select(_ => r.Next()).OrderBy(i => i).ToList());
            Assert.True(walk.Wait(5000));
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 2 }, walk.Result);

            // An empty source also gives default(int), 0.
            r.Source = new List<int>();
            Assert.Equal(0, r.Next());
        }
    }
}
