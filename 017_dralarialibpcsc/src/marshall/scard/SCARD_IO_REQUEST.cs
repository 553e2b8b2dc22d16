/*
 * Sequential interop layout holding a protocol identifier and a structure length, each as an
 * unsigned 32-bit value.
 */
using System.Runtime.InteropServices;

namespace dralaria.lib.pcsc.marshall.scard
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SCARD_IO_REQUEST
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint dwProtocol;

        [MarshalAs(UnmanagedType.U4)]
        public uint cbPciLength;
    }
}
