namespace QuadeDor.keywatcher_run.Protocol.Data
{
    internal static class ProtocolConsts
    {
        /// <summary>
        /// Transaction ids 16..41 are key events: their record carries the key number.
        /// </summary>
        public static bool IsKeyTransaction(int eventId)
        {
            return eventId >= 16 && eventId <= 41;
        }

        /// <summary>
        /// The text of a status code of the device; 0x100 is an answer that does not fit the request.
        /// </summary>
        public static string GetErrorCode(ushort code)
        {
            switch (code)
            {
                case 0x00: return "No error";
                case 0x100: return "Invalid answer";
                default: return string.Format("Device error 0x{0:X2}", code);
            }
        }
    }
}
