using FoundationStone.DeviceArchitecture;
using Xunit;

namespace FoundationStone.Tests
{
    public class UnitAttributeTests
    {
        [Fact]
        public void UnitNameIsUnitForNoUnitAndTheEnumNameOtherwise()
        {
            Assert.Equal("unit", new DistanceUnitAttribute(DistanceNum.Unit.NoUnit).UnitName);
            Assert.Equal("um", new DistanceUnitAttribute(DistanceNum.Unit.um).UnitName);
        }
    }
}
