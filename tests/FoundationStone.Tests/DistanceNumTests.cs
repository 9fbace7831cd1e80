/*
 * Checks DistanceNum arithmetic across units. Values convert between units, and sums and
 * differences come out in the finer unit. Comparisons work across units, scalars scale the value
 * and keep the unit, and NoUnit values refuse to mix with lengths.
 */
using System;
using Xunit;
using Unit = FoundationStone.DistanceNum.Unit;

namespace FoundationStone.Tests
{
    public class DistanceNumTests
    {
        [Fact]
        public void ConvertsBetweenUnits()
        {
            // 2 mm is used as the base: 2000 um, 2,000,000 nm, 2,000,000,000 pm and 0.002 m.
            var len = 2 * NUnit.Mm;
            Assert.Equal(2m, len.GetValInUnit(Unit.mm));
            // Converting returns a new value with both number and unit changed.
            var inUm = len.ToOtherUnit(Unit.um);
            Assert.Equal(2000m, inUm.val);
            Assert.Equal(Unit.um, inUm.unit);
            Assert.Equal(2000000000m, len.GetPm());
            Assert.Equal(2000000m, len.GetNm());
            Assert.Equal(2000m, len.GetUm());
            // Reading mm from the um copy goes back to 2, so the conversion holds both ways.
            Assert.Equal(2m, inUm.GetMm());
            Assert.Equal(0.002m, len.GetMeter());
        }

        [Fact]
        public void SumAndDifferenceAreInTheFinerUnit()
        {
            // The mm side becomes 1500 um before adding, so 1500 + 250 gives 1750 in um.
            var sum = 1.5m * NUnit.Mm + 250 * NUnit.Um;
            Assert.Equal(1750m, sum.val);
            Assert.Equal(Unit.um, sum.unit);
            // 1 mm becomes 1000 um, and 1000 − 250 = 750 um.
            var diff = NUnit.Mm - 250 * NUnit.Um;
            Assert.Equal(750m, diff.val);
            Assert.Equal(Unit.um, diff.unit);
        }

        [Fact]
        public void ComparesAcrossUnits()
        {
            // 1000 um and 1 mm are equal, although their numbers and units differ.
            Assert.True(1000 * NUnit.Um == NUnit.Mm);
            Assert.False(1000 * NUnit.Um != NUnit.Mm);
            Assert.True(NUnit.M > NUnit.Mm);
            Assert.True(NUnit.Mm < NUnit.M);
            Assert.True(NUnit.Mm >= 1000 * NUnit.Um);
            Assert.False(NUnit.M <= NUnit.Mm);
        }

        [Fact]
        public void ScalesByAScalar()
        {
            var tripled = NUnit.Mm * 3;
            Assert.Equal(3m, tripled.val);
            Assert.Equal(Unit.mm, tripled.unit);
            // 6 um divided by 4 is 1.5 um, and the unit is unchanged.
            var quarter = (6 * NUnit.Um) / 4;
            Assert.Equal(1.5m, quarter.val);
            Assert.Equal(Unit.um, quarter.unit);
        }

        [Fact]
        public void NoUnitValuesDoNotMixWithLengths()
        {
            // A unitless number may not be added to, compared with, read as or converted to a
            // length; each of these throws InvalidOperationException.
            var plain = new DistanceNum(5, Unit.NoUnit);
            Assert.Throws<InvalidOperationException>(() => plain + NUnit.Mm);
            Assert.Throws<InvalidOperationException>(() => plain == NUnit.Mm);
            Assert.Throws<InvalidOperationException>(() => plain > NUnit.Mm);
            Assert.Throws<InvalidOperationException>(() => plain.GetMm());
            Assert.Throws<InvalidOperationException>(() => NUnit.Mm.ToOtherUnit(Unit.NoUnit));
        }
    }
}
