/*
 * Public contract for a disposable card reader: select an application, read file data, get the
 * UID, and read or update a keyed block.
 */
using dralaria.lib.pcsc.apdu;

namespace dralaria.lib.pcsc.reader
{
    public interface IPcsc : IDisposable
    {
        void SelectApp(CardApp app);

        byte[] ReadData(int fileNum, int offset, byte length);

        byte[] GetUid();

        byte[] GetData(string key, byte block, bool keyA = true, byte lenght = 16);

        void UpdateData(string key, byte block, bool keyA = true);
    }
}
