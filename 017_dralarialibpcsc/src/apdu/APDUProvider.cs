
/*
 * Builds ISO 7816 command APDUs from a class byte, instruction, two parameter bytes, a length byte
 * and an optional payload. Reader pseudo-commands use class 0xFF, and the other commands use fixed
 * headers. The methods share no state.
 */
namespace dralaria.lib.pcsc.apdu
{
    internal static class APDUProvider
    {
        private const byte CLA_MAIN = 0xFF;
        private const byte UID = 0xCA;
        private const byte LOAD_KEY = 0x82;
        private const byte AUTH = 0x86;
        private const byte BINARY_READ = 0xB0;
        private const byte BINARY_WRITE = 0xD6;

        public static APDU GetUID()
        {
            return new(CLA_MAIN, UID, 0x00, 0x00, 0x00);
        }

        public static APDU LoadKey(byte memoryPosition, Key key)
        {
            // P1 is the key-structure code 0x20, P2 picks the key slot, and the length 6 covers
            // the serialized key.
            return new(CLA_MAIN, LOAD_KEY, (byte)KeyStructure.NonVolatileMemory, memoryPosition, 0x06, key.Serialize());
        }

        public static APDU Auth(byte memoryPosition, AuthData authData)
        {
            return new(CLA_MAIN, AUTH, 0x00, memoryPosition, 0x05, authData.Serialize());
        }

        public static APDU ReadBinary(byte block, byte lenght)
        {
            return new(CLA_MAIN, BINARY_READ, 0x00, block, lenght);
        }

        public static APDU SelectApp(CardApp app)
        {
            return new(0x00, 0xA4, 0x04, 0x00, 0x0A, [0xA0, 0x00, 0x00, 0x00, 0x74, 0x4A, 0x50, 0x4E, 0x00, 0x10]);
        }

        public static APDU GetResponse()
        {
            return new(0x00, 0xC0, 0x00, 0x00, 0x05);
        }

        public static APDU SetLength(byte len)
        {
            return new(0xC8, 0x32, 0x00, 0x00, 0x05, [8, 0, 0, len, 0]);
        }

        public static APDU SelectData(int fileNum, int offset, byte len)
        {
            // Packs two bytes of fileNum, then 1,0, then two bytes of offset, then len,0.
            // BitConverter uses machine byte order, so on little-endian fileNum 1, offset 0 and
            // len 10 give 01 00 01 00 00 00 0A 00, which is the declared length 8.
            return new(0xCC, 0x00, 0x00, 0x00, 0x08, [.. Array.Empty<byte>().Concat(BitConverter.GetBytes(fileNum).Take(2)).Concat<byte>([1, 00]).Concat(BitConverter.GetBytes(offset).Take(2)).Concat<byte>([len, 00])]);
        }

        public static APDU ReadData(byte len)
        {
            return new(0xCC, 0x06, 0x00, 0x00, len);
        }
    }
}
