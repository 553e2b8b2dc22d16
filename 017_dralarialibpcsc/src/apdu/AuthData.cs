/*
 * A five-byte authentication block: version, a zero byte, block number, key type and key storage
 * slot.
 */
namespace dralaria.lib.pcsc.apdu;

internal record struct AuthData(byte Version, byte Block, KeyType KeyType, byte KeyStorage) : ISerialisable
{
    public int Lenght => 5;

    public byte[] Serialize() => [Version, 0x00, Block, (byte)KeyType, KeyStorage];
}
