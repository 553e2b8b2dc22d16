/*
 * Declares two empty structs in a namespace named std, each with a static Copy that has an empty
 * body. These are followed by opaque fixed-size blocks for SDK records. As elsewhere, StructLayout
 * Size fixes the byte count, and the lone field is the only part managed code can name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace std
{
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(64)]
    internal struct NativeStdLayoutA
    {
        /// <summary>
        /// The body is empty, so a call leaves both pointed-to values unchanged.
        /// </summary>
        public static unsafe void Copy(NativeStdLayoutA* destination, NativeStdLayoutA* source)
        {
        }

    }

    [MiscellaneousBits(64)]
    [NativeCppClass]
    [DebugInfoInPDB]
    internal struct NativeStdLayoutB
    {
        public static unsafe void Copy(NativeStdLayoutB* destination, NativeStdLayoutB* source)
        {
        }

    }
}

#region struct _s_BS2AccessGroup
/// <summary>
/// Reserves 664 bytes; after the 4-byte int, the remaining 660 bytes have no managed field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 664)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
unsafe internal struct BS2AccessGroup
{
    private int data;
}
#endregion

#region struct _s_BS2AccessLevel
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 1176)]
unsafe internal struct BS2AccessLevel
{
    private int data;
}
#endregion

#region struct _s_BS2Action
[MiscellaneousBits(65)]
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[DebugInfoInPDB]
unsafe internal struct BS2Action
{
    private int data;

}
#endregion

#region struct _s_BS2AntiPassbackZone
/// <summary>
/// At 1408 bytes, a stack instance of this block costs that much per copy, as do BS2Door at 2000
/// and BS2DailySchedule at 2168.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1408)]
[NativeCppClass]
[UnsafeValueType]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
unsafe internal struct BS2AntiPassbackZone
{
    private int data;
}
#endregion

#region struct _s_BS2BuzzerAction
/// <summary>
/// Reserves 22 bytes around a 2-byte short, which sets the block's alignment at 2 and leaves 20
/// bytes with no managed field.
/// </summary>
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 22)]
unsafe internal struct BS2BuzzerAction
{
    private short data;
}
#endregion

#region struct _s_BS2BuzzerSignal
/// <summary>
/// Only 6 bytes: the short fills the first 2, and the other 4 have no managed field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 6)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
unsafe internal struct BS2BuzzerSignal
{
    private short data;
}
#endregion

#region struct _s_BS2DailySchedule

[UnsafeValueType]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 2168)]
[NativeCppClass]
[MiscellaneousBits(65)]
unsafe internal struct BS2DailySchedule
{
    private int data;
}
#endregion

#region struct _s_BS2DaySchedule
[UnsafeValueType]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[MiscellaneousBits(65)]
unsafe internal struct BS2DaySchedule
{
    private short data;
}
#endregion

#region struct _s_BS2Door
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 2000)]
[MiscellaneousBits(65)]
[UnsafeValueType]
[NativeCppClass]
unsafe internal struct BS2Door
{
    private int data;
}
#endregion
