/*
 * Checks the small numeric helpers. Everage keeps a running average that is simple over a window,
 * weighted, or none. NumberToRange0To1PlusMinus maps values on either side of a zero point to 0..1
 * and 0..-1, clamped. DivisorInt is true on every number-th read, and SpeedMeter counts calls in
 * batches and measures their speed.
 */
using System.Linq;
using EvtaDor.Math;
using EvtaDor.Others;
using Xunit;
using T = EvtaDor.Math.Everage.EnumEverageType;

namespace EvtaDor.Tests
{
    public class MathTests
    {
        [Fact]
        public void EverageSimpleOverItsWindowSkippingNaN()
        {
            var e = new Everage(T.Simple, 2);
            Assert.Equal(10, e.NextValue(10));
            // With a window of 2: (10 + 20) / 2 = 15, and then (20 + 30) / 2 = 25 once 10 has
            // dropped out.
            Assert.Equal(15, e.NextValue(20));
            Assert.Equal(25, e.NextValue(30));
            Assert.Equal(25, e.Value);

            var n = new Everage(T.Simple);
            n.NextValue(10);
            // NaN is skipped, so the average stays at 10.
            Assert.Equal(10, n.NextValue(double.NaN));
        }

        [Fact]
        public void EverageWeightedAndNoneWithFixedValue()
        {
            var w = new Everage(T.Weighted);
            w.NextValue(10);
            w.NextValue(20);
            // The weights are 1, 2 and 3: (10 + 40 + 90) / 6 = 140 / 6, compared to 9 decimals.
            Assert.Equal(140.0 / 6, w.NextValue(30), 9);

            // With None, NextValue returns its input, but Value gives ValueDefault until it is set
            // directly.
            var none = new Everage(T.None) { ValueDefault = 5 };
            Assert.Equal(7, none.NextValue(7));
            Assert.Equal(5, none.Value);
            none.Value = 3;
            Assert.Equal(3, none.Value);
        }

        [Fact]
        public void NumberToRangeMapsBothSidesAndClamps()
        {
            var r = new NumberToRange0To1PlusMinus { Zero = 100, First = 200, Second = 50 };
            // 150 → (150 − 100) / (200 − 100) = 0.5. 75 → −(100 − 75) / (100 − 50) = −0.5. 300 and
            // 0 lie past the ends and clamp to 1 and −1. 100 is the zero point.
            Assert.Equal(new[] { 0.5f, -0.5f, 1f, -1f, 0f },
                new[] { 150, 75, 300, 0, 100 }.Select(r.GetValue).ToArray());
        }

        [Fact]
        public void DivisorIntIsReadyOnceEveryNumberReads()
        {
            var d = new DivisorInt { number = 3 };
            // Each read of IsReady counts: the first gives true, then every third.
            Assert.Equal(new[] { true, false, false, true, false, false, true },
                Enumerable.Range(0, 7).Select(_ => d.IsReady).ToArray());
        }

        [Fact]
        public void SpeedMeterCountsBatchesAndMeasuresSpeed()
        {
            var s = new SpeedMeter { CountNax = 3, EverageValues = 2 };
            // Count gives true on the first call and then on every CountNax-th call. After a batch
            // both speeds are above zero.
            Assert.Equal(new[] { true, false, false, true },
                Enumerable.Range(0, 4).Select(_ => s.Count()).ToArray());
            Assert.True(s.Speed > 0);
            Assert.True(s.SpeedEverage > 0);
        }
    }
}
