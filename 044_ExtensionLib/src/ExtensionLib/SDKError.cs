/*
 * Names the SDK result codes. OK is zero and ALREADY_INIT is the only positive member; every other
 * member is negative.
 */
namespace ExtensionLib
{
    enum SDKError
    {
        ALREADY_INIT = 1,
        OK = 0,

        INITLIB = -1,
        INIT = -2,
        NO_DEVICE = -3,
        NOT_SUPPORT = -4,
        INVALID_PARAM = -5,
        OPEN = -6,
        INVALID_HANDLE = -7,
        CAPTURE = -8,
        EXTRACT_FP = -9,
        ABSORT = -10,
        MEMORY_NOT_ENOUGH = -11,
        BUSY = -12,
        ADD_FINGER = -13,
        DEL_FINGER = -14,
        FAIL = -17,
        CANCEL = -18,
        VERIFY_FP = -20,
        MERGE = -22,
        NOT_OPENED = -23,
        NOT_INIT = -24,
        ALREADY_OPENED = -25,
        LOADIMAGE = -26,
        ANALYSE_IMG = -27,
        TIMEOUT = -28,

        /// <summary>
        /// At -500 this code sits far outside the SDK's -1 to -28 range, so it can't clash with any
        /// SDK result.
        /// </summary>
        ALREADY_EXISTS = -500,
    }
}
