/*
 * Gathers string constants in two static holders: Params holds a set of lowercase keys, and
 * Devices holds a set of device names. All fields are static readonly, so each value is fixed once
 * its class is initialised and cannot be reassigned later.
 */
namespace PropWrapper
{
    static class Params
    {
        static internal readonly string VTYPE = "vtype";
        static internal readonly string CHECK_APB = "check_apb";
        static internal readonly string CHECK_BEGIN = "check_begin";
        static internal readonly string CHECK_EXPIRE = "check_expire";
        static internal readonly string CHECK_MASK = "check_mask";
        static internal readonly string CHECK_TEMP = "check_temp";
        static internal readonly string CHECK_TEMP_MIN = "check_temp_min";
        static internal readonly string CHECK_TEMP_MAX = "check_temp_max";
        static internal readonly string RTYPE = "rtype";
        static internal readonly string R_TIMEOUT = "r_timeout";
        static internal readonly string LOCK_BY_TEMP = "lock_by_temp";
        static internal readonly string CHECK_LIVENESS = "check_liveness";
        static internal readonly string APB_TIMEOUT = "apb_timeout";
    };

    /// <summary>
    /// Every value here is upper case with a VIRTUAL_ prefix, while all the Params keys are lower
    /// case.
    /// </summary>
    static class Devices
    {
        static internal readonly string SERVER = "VIRTUAL_ACS_SERVER";
        static internal readonly string FACE_AP = "VIRTUAL_FACE_AP";
        static internal readonly string AUTO_AP = "VIRTUAL_AUTO_AP";
        static internal readonly string FACE_VF = "VIRTUAL_FACE_VF";
    };
}
