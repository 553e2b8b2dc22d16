/*
 * Enums for camera display options, callback options and access-check outcomes. AccessState
 * numbers its outcomes 0 to 9 in order, while the option sets give each member a single bit so
 * that members can be combined with bitwise OR.
 */
using System;

namespace JaldeRen
{
    internal enum AccessState
    {
        AccessAllowed = 0x00,
        UserBlocked = 0x01,
        DateHasNotCome = 0x02,
        CardExpired = 0x03,
        WrongAccessPoint = 0x04,
        WrongTimezone = 0x05,
        NeverLevel = 0x06,
        WrongLevel = 0x07,
        NotActive = 0x08,
        Antipassback = 0x09
    }

    public enum CamButtonsOptions
    {
        ArchEnabled = 1,
        TimeEnabled = 2,
        NameEnabled = 4,
        MenuEnabled = 8,
        RaysEnabled = 16,
        MicsEnabled = 32
    }

    public enum CamMenuOptions
    {
        MenuEnabled = 1,
        ArmEnabled = 2,
        RecEnabled = 4,
        CamsEnabled = 8,
        TitlesEnabled = 0x10,
        ProcessingEnabled = 0x20,
        ExportEnabled = 0x40
    }

    [Flags]
    public enum CamShowFlags
    {
        ShowVideo = 0x01,
        UnpackFullSize = 0x02,
        /// <summary>
        /// Unlike the single-bit members, SetFPS is the four-bit mask 0xf0, so it overlaps neither
        /// ShowVideo (0x01) nor UnpackFullSize (0x02).
        /// </summary>
        SetFPS = 0xf0
    }

    public enum CamCallbackOptions
    {
        /// <summary>
        /// Zero, so this is the value left when none of the other option bits is set.
        /// </summary>
        WithoutVideoFrame = 0,
        WithVideoFrame = 1,
        WithExtendedParams = 2,
        WithInformationLayout = 4,
        WithCompressedData = 8,
        WithoutDecode = 16
    }
}
