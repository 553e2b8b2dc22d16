/*
 * Splits a raw card reply into its payload and the two trailing status bytes.
 */
namespace dralaria.lib.pcsc.apdu
{
    public record APDUResponse
    {
        internal const byte OK = 0x90;
        private byte[] _data = [];

        private APDUResponse()
        {
        }

        internal byte SW1 { get; init; }

        internal byte SW2 { get; init; }

        public byte[] Data { get => _data; }

        public int Lenght { get => Data.Length; }

        public bool IsOk { get => SW1 == OK; }

        public static APDUResponse Parse(byte[] data)
        {
            // For example, 01 02 90 00 gives Data 01 02, SW1 0x90 and IsOk true. Replies shorter
            // than two bytes throw.
            return new APDUResponse
            {
                SW1 = data[data.Length - 2],
                SW2 = data[data.Length - 1],
                _data = data.Take(data.Length - 2).ToArray()
            };
        }
    }
}
