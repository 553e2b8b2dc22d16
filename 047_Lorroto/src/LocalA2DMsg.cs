/*
 * Defines an A2D limits-changed message: GetMessage supplies a blank instance, and GetMessageCode
 * turns its numbered fields into the message text and the single param0 value.
 */
#region

using System.Linq;

#endregion

namespace Lorroto
{
    internal class LocalA2DMsg : Message
    {
        [Field(8)]
        public string A2DNumber { get; private set; }

        [Field(9)]
        public string UpperHi { get; private set; }

        [Field(10)]
        public string UpperLo { get; private set; }

        [Field(11)]
        public string LowerHi { get; private set; }

        [Field(12)]
        public string LowerLo { get; private set; }

        [MessageParam("param0")]
        public string Param0 { get; private set; }

        internal static Message GetMessage()
        {
            return new LocalA2DMsg();
        }

        protected override void GetMessageCode()
        {
            // A2DNumber "3" gives "A2D_LIMS_CHANGED_3"; a null number leaves a trailing
            // underscore.
            MessageText = string.Join("_", "A2D_LIMS_CHANGED", A2DNumber);
            Param0 = string.Join(", ", UpperHi, UpperLo, LowerHi, LowerLo);
        }
    }
}
