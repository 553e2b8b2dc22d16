/*
 * Helpers for comparing named message parameters and for converting between byte arrays and
 * marshalled structures through unmanaged memory.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal static class Utils
    {
        internal static bool IsAllParamEqual(Msg msg1, Msg msg2, params string[] paramNames)
        {
            // Compares the string values with ==, so a parameter missing from both messages counts
            // as equal; with no names given it returns true.
            return paramNames.All(p => msg1.GetParam(p) == msg2.GetParam(p));
        }

        internal static T GetStructure<T>(byte[] dataArray) where T : struct
        {
            // The unmanaged buffer is sized to the array and freed once the structure has been
            // copied out.
            IntPtr buffer = Marshal.AllocHGlobal(dataArray.Length);
            Marshal.Copy(dataArray, 0, buffer, dataArray.Length);
            T result = (T)Marshal.PtrToStructure(buffer, typeof(T));
            Marshal.FreeHGlobal(buffer);
            return result;
        }

        internal static byte[] GetStructureBytes<T>(T obj) where T : struct
        {
            // The size is the marshalled size of T, which can differ from its managed layout.
            byte[] result = new byte[Marshal.SizeOf(typeof(T))];
            IntPtr buffer = Marshal.AllocHGlobal(result.Length);
            Marshal.StructureToPtr<T>(obj, buffer, false);
            Marshal.Copy(buffer, result, 0, result.Length);
            Marshal.FreeHGlobal(buffer);
            return result;
        }
    }
}
