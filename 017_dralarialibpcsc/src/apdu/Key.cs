/*
 * Turns a hex key string into six bytes by parsing successive character pairs, so "0102030405FF"
 * gives 01 02 03 04 05 FF. A string shorter than twelve characters throws.
 */
using System.Globalization;

namespace dralaria.lib.pcsc.apdu;

#pragma warning disable CS1591
internal record struct Key(string KeyHex) : ISerialisable
{
    public int Lenght => 6;

    public byte[] Serialize()
    {
        var b = new byte[Lenght];
        for (int i = 0; i < 12; i = i + 2)
            b[i / 2] = byte.Parse($"{KeyHex[i]}{KeyHex[i+1]}", NumberStyles.HexNumber);
        return b;
    }
}
