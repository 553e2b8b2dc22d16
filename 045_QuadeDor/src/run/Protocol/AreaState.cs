/*
 * These are bit flags for an area status: Ready is 4, Armed is 2 and SetCmd is 1, so a value of 6
 * means Ready and Armed.
 */
using System;

namespace QuadeDor.run.Protocol
{
    [Flags]
    internal enum AreaState
    {
        Ready = 4,
        Armed = 2,
        SetCmd = 1
    }
}
