/*
 * Defines a local I/O event message whose text carries the event number and logical value when a
 * number is present.
 */
#region

using System.Linq;

#endregion

namespace Lorroto
{
    internal class LocalIOMsg : Message
    {
        [Field(8)]
        [MessageParam("io_event_num")]
        public string IOEventNo { get; private set; }

        [Field(9)]
        [MessageParam("value_logical")]
        public string ValueLogical { get; private set; }

        internal static Message GetMessage()
        {
            return new LocalIOMsg();
        }

        protected override void GetMessageCode()
        {
            // A blank number drops both values; number "5" with value "1" gives "LOCAL_EVENT_MSG 5
            // 1".
            MessageText = string.IsNullOrWhiteSpace(IOEventNo)
                ? "LOCAL_EVENT_MSG"
                : string.Join(" ", "LOCAL_EVENT_MSG", IOEventNo, ValueLogical);
        }
    }
}
