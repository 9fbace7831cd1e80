/*
 * Checks the device base through a small stage subclass: the unique name is built from type and
 * name, and availability follows the subclass state. Also checks how unit attributes name their
 * units.
 */
using FoundationStone.DeviceArchitecture;
using Xunit;

namespace FoundationStone.Tests
{
    public class DeviceTests
    {
        class TestStage : Device
        {
            public bool On;

            public TestStage() : base("Stage", "X")
            { }

            /// <summary>
            /// The only availability source, so flipping On is enough to move IsAvailable both
            /// ways.
            /// </summary>
            public override bool Available => On;
        }

        [Fact]
        public void DeviceIsNamedTypeDotNameAndAvailableFollowsItsState()
        {
            var stage = new TestStage();
            // The type and name handed to the base constructor are joined with a dot.
            Assert.Equal("Stage.X", stage.DeviceUniName);
            Assert.False(stage.IsAvailable());
            stage.On = true;
            Assert.True(stage.IsAvailable());
        }

        [Fact]
        public void UnitNameIsUnitForNoUnitAndTheEnumNameOtherwise()
        {
            // NoUnit reads as "unit", while a real unit reads as its enum member name.
            Assert.Equal("unit", new DistanceUnitAttribute(DistanceNum.Unit.NoUnit).UnitName);
            Assert.Equal("um", new DistanceUnitAttribute(DistanceNum.Unit.um).UnitName);
        }
    }
}
