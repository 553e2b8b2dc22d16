/*
 * Copies structures between managed values and unmanaged memory for SDK calls. The methods that
 * return a pointer allocate with AllocHGlobal and leave freeing to the caller, as
 * ClearAcsDataAction does with FreeHGlobal after its call. The reading methods turn an existing
 * buffer back into a value.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    /// <summary>
    /// Содержит методы упрощающие работу со структурами, передаваемыми в SDK.
    /// </summary>
    static class MarshalUtils
    {

        internal static IntPtr GetStructurePtr<T>(ref T structure) where T : struct
        {
            IntPtr structBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(structure));
            // fDeleteOld is false because the buffer was just allocated and holds no earlier
            // structure that needs releasing.
            Marshal.StructureToPtr(structure, structBuffer, false);
            return structBuffer;
        }

        internal static IntPtr GetClassPtr<T>(T instance) where T : class
        {
            IntPtr structBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(instance));
            Marshal.StructureToPtr(instance, structBuffer, false);
            return structBuffer;
        }

        internal static T GetStructure<T>(IntPtr structurePointer) where T : struct
        {
            return (T)Marshal.PtrToStructure(structurePointer, typeof(T));
        }

        internal static T GetStructure<T>(byte[] dataArray) where T : struct
        {
            // The bytes are copied into a temporary unmanaged buffer and converted, and that
            // buffer is freed before the method returns.
            IntPtr structBuffer = Marshal.AllocHGlobal(dataArray.Length);
            Marshal.Copy(dataArray, 0, structBuffer, dataArray.Length);
            T structure = (T)Marshal.PtrToStructure(structBuffer, typeof(T));
            Marshal.FreeHGlobal(structBuffer);
            return structure;
        }

        internal static T GetClass<T>(IntPtr classPointer) where T : class
        {
            return (T)Marshal.PtrToStructure(classPointer, typeof(T));
        }

        /// <summary>
        /// A zeroed structure whose dwSize field holds its marshalled size, as the SDK requires of
        /// every sized input structure.
        /// </summary>
        internal static void GetSizedStruct<T>(out T structure) where T : struct
        {
            // The value is boxed so that FieldInfo.SetValue changes the boxed copy; on an unboxed
            // struct it would change only a temporary copy, and the size would be lost. Types with
            // no dwSize field come back all zero.
            object boxed = new T();
            var sizeField = typeof(T).GetField("dwSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (sizeField != null)
                sizeField.SetValue(boxed, (uint)Marshal.SizeOf(typeof(T)));
            structure = (T)boxed;
        }
    }
}
