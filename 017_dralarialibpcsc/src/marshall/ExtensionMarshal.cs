/*
 * Copies data between unmanaged memory and managed arrays. One helper reads a nul-separated ASCII
 * list, one copies bytes out and can free global memory, and one allocates global memory holding a
 * copy of an array, which the caller must free with FreeGlobal.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace dralaria.lib.pcsc.marshall
{
    static internal class ExtensionMarshal
    {
        internal static IEnumerable<string> GetMultiString(this nint pnt, int lenght)
        {
            // Drops the two trailing nuls before splitting, so "a\0b\0\0" with length 5 copies
            // three bytes and yields "a" and "b".
            var ar = new byte[lenght - 2];
            Marshal.Copy(pnt, ar, 0, lenght - 2);
            return Encoding.ASCII.GetString(ar).Split('\0');
        }

        internal static void FreeGlobal(this nint p) => Marshal.FreeHGlobal(p);

        internal static byte[] ToArray(this nint p, int lenght, bool needFree = false)
        {
            var ret = new byte[lenght];
            Marshal.Copy(p, ret, 0, lenght);
            if (needFree)
                p.FreeGlobal();
            return ret;
        }

        internal static (nint nint, int lenght) GetPointerAndLenght(this byte[] ar)
        {
            var p = Marshal.AllocHGlobal(ar.Length);
            Marshal.Copy(ar, 0, p, ar.Length);
            return (p, ar.Length);
        }
    }
}
