/*
 * Internal constants: a vendor and product identifier pair, two zero-filled hex strings of 96 and
 * 32 characters, and a twelve-character default password.
 */
using System;

namespace ExtensionLib
{
    class Consts
    {
        internal const Int32 VendorId = 0x0483;
        internal const Int32 ProductId = 0x5751;

        internal const string dataEmpty = "0000000000000000" + "0000000000000000" + "0000000000000000" + "0000000000000000" + "0000000000000000" + "0000000000000000";
        internal const string dataNotEmpty = "00000000" + "00000000" + "00000000" + "00000000";

        internal const string defaultPwd = "FFFFFFFFFFFF";

    }
}
