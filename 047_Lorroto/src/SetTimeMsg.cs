/*
 * Defines a set-time message with fixed text, where field 8 holds the old time and field 9 holds
 * the new time, which also serves as param0.
 */
#region


#endregion

namespace Lorroto
{
    internal class SetTimeMsg : Message
    {
        [Field(8)]
        public string OldTime { get; private set; }

        [Field(9)]
        [MessageParam("param0")]
        public string NewTime { get; private set; }

        /// <summary>
        ///     Returns a new message of this type
        /// </summary>
        internal static Message GetMessage()
        {
            return new SetTimeMsg();
        }

        protected override void GetMessageCode()
        {
            MessageText = "SET_TIME";
        }
    }
}
