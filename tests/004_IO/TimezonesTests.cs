using evrito.run.Utils;
using Xunit;

namespace Tests.Evrito
{
    /// <summary>The panel's time-zone numbers (1..38) as offsets added to its timestamps.</summary>
    public class TimezonesTests
    {
        [Fact]
        public void ZoneNumberAddsItsOffsetAndOffsetFindsItsNumber()
        {
            Assert.Equal(1000 + 10800, Timezones.AddTimezoneToTimestamp(1000, 18));
            Assert.Equal(1000 - 43200, Timezones.AddTimezoneToTimestamp(1000, 1));
            Assert.Equal(1000 + 50400, Timezones.AddTimezoneToTimestamp(1000, 38));
            // no timestamp, or a number outside 1..38
            Assert.Equal(0, Timezones.AddTimezoneToTimestamp(null, 18));
            Assert.Equal(1000, Timezones.AddTimezoneToTimestamp(1000, 0));
            Assert.Equal(1000, Timezones.AddTimezoneToTimestamp(1000, 39));

            Assert.Equal(23, Timezones.FindTimezoneIndex(19800));
            Assert.Equal(15, Timezones.FindTimezoneIndex(0));
            Assert.Equal(0, Timezones.FindTimezoneIndex(1234));
        }
    }
}
