using elrotor.run.Intellect.Notices;
using elrotor.run.Utils;
using Xunit;

namespace Tests.Elrotor
{
    /// <summary>The server's transactions mapped to core actions, by code or by description text.</summary>
    public class EventsTests
    {
        static string action(string code, string description, bool alarm = false)
        {
            return Events.GetEventAction(new TransactionData { TransactionCode = code, TransactionDescription = description, IsAlarmTrans = alarm });
        }

        [Fact]
        public void CodeOrDescriptionGivesTheActionElseAlarmFlagElseNormal()
        {
            Assert.Equal("ACCESS_IN", action("P0", ""));
            Assert.Equal("ACCESS_OUT1", action("xx", "Valid Exit Access at Door 2"));
            Assert.Equal(Events.EVENT_PE, action("PE", "Door Left Open"));
            Assert.Equal(Events.EVENT_PE_, action("Pe", "Door Open"));
            Assert.Equal(Events.EVENT_RL, action("rL", ""));
            // codes are compared case-sensitively: "Pd" and "PD" differ
            Assert.Equal(Events.EVENT_PD_, action("Pd", ""));
            Assert.Equal(Events.NORMAL_MESSAGE, action("PD", ""));
            Assert.Equal(Events.ALARM_MESSAGE, action("Z9", "Tamper", alarm: true));
            Assert.Equal(Events.NORMAL_MESSAGE, action("Z9", "Tamper"));
        }
    }
}
