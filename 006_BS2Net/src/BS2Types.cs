/*
 * Declares opaque value types that reserve native memory of a set size. Each StructLayout Size
 * fixes the struct's total byte count, and the single private field only gives the struct a
 * member, so managed code can allocate these blocks and pass them by pointer without naming their
 * contents. The Microsoft.VisualC attributes mark them as native C++ class layouts, and
 * UnsafeValueType asks the runtime to add buffer-overrun checks around stack instances.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

/// <summary>
/// The total is 35 bytes: the 8-byte long fills the first bytes, and the remaining 27 have no
/// managed field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct NativeBlock35L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock37L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock38L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[UnsafeValueType]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock39L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
internal struct NativeBlock40L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct NativeBlock41L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock42L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
internal struct NativeBlock43L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
[DebugInfoInPDB]
[UnsafeValueType]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock46L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeBlock47L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock48L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 62)]
[UnsafeValueType]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock62L
{
    private long data;
}

/// <summary>
/// NativeBlock36J, NativeBlock36I and NativeBlock36L all take 36 bytes. They differ in field type,
/// int versus long, which sets their alignment at 4 or 8 where they are embedded.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeBlock36J
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 66)]
[UnsafeValueType]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock66L
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 68)]
[NativeCppClass]
[DebugInfoInPDB]
[UnsafeValueType]
[MiscellaneousBits(65)]
internal struct NativeBlock68L
{
    private long data;
}

/// <summary>
/// NativeBlock20I and NativeBlock20J have the same size and field type, but they are distinct
/// types, so a pointer to one needs a cast to serve as the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock20I
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct NativeBlock20J
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct NativeBlock28I
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeBlock12I
{
    private int data;
}

/// <summary>
/// Of the three 36-byte blocks, only this one carries UnsafeValueType.
/// </summary>
[UnsafeValueType]
[MiscellaneousBits(65)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
[DebugInfoInPDB]
internal struct NativeBlock36L
{
    private long data;
}

[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct NativeBlock36I
{
    private int data;
}

/// <summary>
/// Named SDK types follow the same pattern: BS2ApbMember is 8 bytes with only its first int
/// declared, so its contents cannot be read field by field from C#.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[UnsafeValueType]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct BS2ApbMember
{
    private int data;
}

/// <summary>
/// Reserves 444 bytes against a 4-byte field, which leaves 440 bytes with no managed field.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 444)]
[DebugInfoInPDB]
[UnsafeValueType]
[MiscellaneousBits(65)]
internal struct BS2AuthConfig
{
    private int data;
}

[MiscellaneousBits(65)]
[UnsafeValueType]
[DebugInfoInPDB]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct BS2DisplayAction
{
    private int data;
}

[MiscellaneousBits(65)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 8)]
[UnsafeValueType]
[NativeCppClass]
internal struct BS2DoorRelay
{
    private int data;
}
