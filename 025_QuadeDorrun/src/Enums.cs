/*
 * Apart from SourceType, these enums double as text tokens: OptexPacket builds its regex from the
 * member names and parses matches back with Enum.Parse, so renaming a member changes which packets
 * parse.
 */
namespace QuadeDor.run {
    internal enum SourceType {
        VideoSource,
        Input
    }

    internal enum Devices {
        RLS,
        PIE
    }

    internal enum AlarmTypes {
        MO,
        CL
    }

    internal enum Areas {
        A1,
        A2,
        B1,
        B2,
        A11,
        A12,
        B11,
        B12,
        A21,
        A22,
        B21,
        B22,
        FR,
        NR,
        CR,
        FN
    }

    internal enum Alarms {
        CC,
        DQ,
        AR,
        AM,
        TR,
        SO,
        TA,
        DM
    }

    /// <summary>
    /// Case matters here: ba, Ba, bA and BA are four distinct tokens.
    /// </summary>
    internal enum MultiDetects {
        XY,
        BB,
        AA,
        ba,
        Ba,
        bA,
        BA,
        YZ,
        XZ
    }
}
