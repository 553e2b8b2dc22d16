/*
 * Byte codes for where a key is stored and whether key A or key B is used.
 */
using System.ComponentModel.DataAnnotations;

namespace dralaria.lib.pcsc.apdu
{
    public enum KeyStructure : byte
    {
        VolatileMemory = 0x00,
        NonVolatileMemory = 0x20,
    }

    public enum KeyType : byte
    {
        KeyA = 0x60,
        KeyB = 0x61
    }
}
