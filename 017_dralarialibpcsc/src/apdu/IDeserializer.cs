/*
 * Converts a card response to any type through a supplied function.
 */
using dralaria.lib.pcsc.apdu;

namespace dralaria.lib.pcsc.apdu
{
    internal interface IDeserializer
    {
        T Deserialize<T>(Func<APDUResponse, T> func);
    }
}
