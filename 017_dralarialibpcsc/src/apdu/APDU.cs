/*
 * Builds a command APDU from header bytes, optional length fields and a data payload, and turns it
 * into the byte array sent to a reader. LC and LE are stored as nullable ints and read as -1 while
 * unset. Serialize writes the four header bytes, then each length that is set, then the data.
 * Subclasses set the lengths through protected setters and may override Serialize.
 */
using System.Text;

namespace dralaria.lib.pcsc.apdu;

public class APDU : ISerialisable
{
    protected byte[] Data;
    private int? _lc;
    private int? _le;
    internal byte CLA { get; private set; }
    internal byte INS { get; private set; }
    internal byte P1 { get; private set; }
    internal byte P2 { get; private set; }

    /// <summary>
    /// Reads -1 until a subclass sets it. Neither constructor here sets it, so a plain APDU
    /// serialises without an Lc field.
    /// </summary>
    public int LC
    {
        get
        {
            if (_lc is null)
                return -1;
            return _lc.Value;
        }
        protected set
        {
            // Only 0 to 0xFFFF is accepted; anything else throws NotSupportedException.
            if(value is < 0 or > 0xFFFF)
                throw new NotSupportedException();
            _lc = value;
        }
    }
    
    public int LE 
    {
        get
        {
            if (_le is null)
                return -1;
            return _le.Value;
        }
        protected set
        {
            if (value is < 0 or > 0xFFFF)
                throw new NotSupportedException();
            _le = value;
        }
    }

    public int Lenght => throw new NotImplementedException();

    public APDU(byte cla, byte ins, byte p1, byte p2, int le)
    {
        LE = le;
        CLA = cla;
        INS = ins;
        P1 = p1;
        P2 = p2;
        Data = new byte[]{};
    }

    public APDU(byte cla, byte ins, byte p1, byte p2, int le, byte[] bytes)
    {
        LE = le;
        CLA = cla;
        INS = ins;
        P1 = p1;
        P2 = p2;
        Data = bytes;
    }

    /// <summary>
    /// A value up to 255 becomes one byte. A larger value is reversed from the int's little-endian
    /// bytes, loses its top byte and keeps three. For example, 300 (0x012C) gives 00 01 2C.
    /// </summary>
    private IEnumerable<byte> getLenght(int l) 
    {
        if(l > 255)
            return BitConverter.GetBytes(l).Reverse().Skip(1).Take(3);
        return [(byte)l];
    }

    #region ISerializable
    virtual public byte[] Serialize()
    {
        var outBytes = new List<byte>
        {
            CLA,
            INS,
            P1,
            P2
        };

        // The order is Lc, then Le, then data.
        if (LC != -1)
            outBytes.AddRange(getLenght(LC));
        if (LE != -1)
            outBytes.AddRange(getLenght(LE));
        if (Data != null)
            outBytes.AddRange(Data);

        return outBytes.ToArray();
    }
    #endregion
}
