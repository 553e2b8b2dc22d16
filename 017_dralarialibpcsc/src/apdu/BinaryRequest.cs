/*
 * A record whose Lenght and Serialize both throw NotImplementedException when called.
 */
namespace dralaria.lib.pcsc.apdu;

internal record struct BinaryRequest : ISerialisable
{
    public int Lenght => throw new NotImplementedException();

    public byte[] Serialize() => throw new NotImplementedException();
}
