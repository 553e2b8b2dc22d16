/*
 * Zone state bits; Short is 3, the same bits as Active | Tampered, so HasFlag(Active) is true for
 * Short.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    [Flags]
    internal enum ZoneState : byte
    {
	    Secure = 0,
	    Active = 1,
	    Tampered = 2,
	    Short = 3,      
	    Fault = 4,
	    FailedTest = 8,
	    Alarmed = 16,
	    ManualBypassed = 32,
	    AutoBypassed = 64,
	    Masked = 128,
    }

}
