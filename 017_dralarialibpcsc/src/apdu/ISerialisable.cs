/*
 * Objects that encode themselves as command bytes and report a length.
 */
namespace dralaria.lib.pcsc.apdu
{
    internal interface ISerialisable
    {
        int Lenght { get; }

        byte[] Serialize();
    }
}
