// Stands in for the palm-vein SDK v6's own types (palmveinsdk6.dll's headers), which the managed
// wrapper TorlaRel.PalmVein6 of 059_TorlaRel uses: the device descriptor the library lists and
// takes back to create a scanner, the interface kinds, result codes, state messages, matching
// levels and template extractor algorithms (the last in TorlaRel.Interop.PalmVein6). Only the
// members the wrapper and 059's forms name. The native libraries themselves stand in palmveinsdk.c.
using System;
using System.Runtime.InteropServices;

namespace TorlaRel.PalmVein6
{
    /// <summary>Kind of the scanner's link (DeviceInfo.type).</summary>
    public enum InterfaceType { IF_UNKNOWN = 0, IF_USB = 1, IF_ETH = 2 }

    /// <summary>One scanner as the library lists it; laid out as the library writes it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceInfo
    {
        public int type;
        public uint serial;
        public UInt16 usb_pid;
        public UInt16 usb_vid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public byte[] usb_ports;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ip_addr;
        public byte usb_io_bus;
        public byte usb_io_addr;
    }

    /// <summary>Matching levels of pvsdk6_set_matching_level (Matcher.SetMatchingLevel).</summary>
    public enum MatchingLevel { Highest, High, Normal, Low, Lowest }

    /// <summary>Result codes of the library's calls.</summary>
    public enum Errors
    {
        BS_SUCCESS = 0,
        BS_ERR_ALREADY_OPENED = 3,
        BS_ERR_DEVICE_NOT_FOUND = 4,
        BS_ERR_SCANNER_ERROR = 5,
        BS_ERR_DEVICE_NOT_OPENED = 6,
        BS_ERR_MEM = 7,
        BS_ERR_NOT_SUPPORTED = 8,
        BS_ERR_NOT_FOUND = 9,
        BS_ERR_BUSY = 10,
        BS_ERR_ENROLL_FAILED = 11,
        BS_ERR_INVALID_ARGUMENT = 12,
        BS_ERR_DEVICE_UNPLUGGED = 13,
        BS_ERR_CANCELED = 14,
        BS_ERR_INIT_LIBRARY = 15,
    }

    /// <summary>State messages of a scanner (its state callback), from NoHands = 0x1000 on.</summary>
    public enum Messages
    {
        Unknown = 0,
        NoHands = 1 << 12,
        BadImage,
        DontMove,
        LessInfo,
        PalmMoveRight,
        PalmMoveLeft,
        PalmMoveDown,
        PalmMoveUp,
        PalmMoveFar,
        PalmMoveNear,
        Capturing,
        PalmRound,
        PalmPitchUp,
        PalmPitchDown,
        PalmRollLeft,
        PalmRollRight,
        PalmYawRight,
        PalmYawLeft,
        PhaseEnd,
        Finished,
        EnrollError,
        SenseError,
        MatchError,
        EnrollCancelled,
        SenseCancelled,
        MatchCancelled,
        CaptureError,
        CaptureCancelled,
        PalmMoveUpLeft,
        PalmMoveUpRight,
        PalmMoveDownLeft,
        PalmMoveDownRight,
        PalmThumbConnected,
        PalmTurn,
        LowQuality,
        UnsetYourHand,
        /// <summary>A palm image was taken (one step of an enrolment series).</summary>
        BS__MSGT_CAPTURED = 1 << 13,
        Captured = BS__MSGT_CAPTURED,
    }

}

namespace TorlaRel.Interop.PalmVein6
{
    /// <summary>Template extractor algorithms: 2012 = 0, 2015 = 1, 2017 = 2.</summary>
    public enum AlgoType { Algo2012 = 0, Algo2015 = 1, Algo2017 = 2 }
}
