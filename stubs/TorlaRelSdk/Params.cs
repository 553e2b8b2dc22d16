// Stands in for the system-parameter keys of the terminal maker's device SDK, one set a model
// family (the numbers are this stand-in's own; the device stand-in keeps values under them).
namespace TorlaRel.UniPass2Params
{
    // UniPass.getCfgNative writes ids 4, 5, 11 and 14 as numbers: these keys carry them.
    public enum SystemParametersKeys : uint
    {
        SYS_KEY_USER_MAX = 1,
        SYS_KEY_TEMPLATE_MAX = 2,
        SYS_KEY_IDENT_TYPE = 3,
        SYS_KEY_TEMPLATES_PER_USER_MAX = 4,
        SYS_KEY_PING_LIVE_MAX = 5,
        SYS_KEY_MATH_TYPE = 6,
        SYS_KEY_WORK_MODE = 7,
        SYS_KEY_WIEGAND0_DIRECTION = 8,
        SYS_KEY_DIRECTION = 9,
        SYS_KEY_MATCHING_LEVEL = 10,
        SYS_KEY_WORK_MODEL = 11,
        SYS_KEY_RELAY_INTERVAL = 12,
        SYS_KEY_CARD_NUMBER_LENGTH = 13,
        SYS_KEY_IDENT_MODE = 14,
        SYS_KEY_WIEGAND0_MODE = 15,
        SYS_KEY_WIEGAND0_PULSE = 16,
        SYS_KEY_WIEGAND0_INTERVAL = 17,
        SYS_KEY_WIEGAND0_TYPE = 18,
        SYS_KEY_WIEGAND1_DIRECTION = 19,
        SYS_KEY_WIEGAND1_MODE = 20,
        SYS_KEY_WIEGAND1_PULSE = 21,
        SYS_KEY_WIEGAND1_INTERVAL = 22,
        SYS_KEY_WIEGAND1_TYPE = 23
    }
}

namespace TorlaRel.PVWTC2Params
{
    public enum SystemParametersKeys : uint
    {
        SYS_KEY_USER_MAX = 1,
        SYS_KEY_TEMPLATE_MAX = 2,
        SYS_KEY_TEMPLATES_PER_USER_MAX = 3,
        SYS_KEY_PING_LIVE_MAX = 4,
        SYS_KEY_IDENT_TYPE = 5,
        SYS_KEY_IDENT_MODE = 6,
        SYS_KEY_WORK_MODE = 7,
        SYS_KEY_WORK_MODEL = 8,
        SYS_KEY_DIRECTION = 9,
        SYS_KEY_MATCHING_LEVEL = 10,
        SYS_KEY_MATH_TYPE = 11,
        SYS_KEY_RELAY_INTERVAL = 12,
        SYS_KEY_CARD_NUMBER_LENGTH = 13,
        SYS_KEY_WIEGAND0_DIRECTION = 14,
        SYS_KEY_WIEGAND0_MODE = 15,
        SYS_KEY_WIEGAND0_PULSE = 16,
        SYS_KEY_WIEGAND0_INTERVAL = 17,
        SYS_KEY_WIEGAND0_TYPE = 18,
        SYS_KEY_WIEGAND1_DIRECTION = 19,
        SYS_KEY_WIEGAND1_MODE = 20,
        SYS_KEY_WIEGAND1_PULSE = 21,
        SYS_KEY_WIEGAND1_INTERVAL = 22,
        SYS_KEY_WIEGAND1_TYPE = 23
    }
}
namespace TorlaRel.QuasarParams
{
    public enum SystemParametersKeys : uint
    {
        SYS_KEY_USER_MAX = 1,
        SYS_KEY_TEMPLATE_MAX = 2,
        SYS_KEY_TEMPLATES_PER_USER_MAX = 3,
        SYS_KEY_PING_LIVE_MAX = 4,
        SYS_KEY_IDENT_TYPE = 5,
        SYS_KEY_IDENT_MODE = 6,
        SYS_KEY_WORK_MODE = 7,
        SYS_KEY_WORK_MODEL = 8,
        SYS_KEY_DIRECTION = 9,
        SYS_KEY_MATCHING_LEVEL = 10,
        SYS_KEY_MATH_TYPE = 11,
        SYS_KEY_RELAY_INTERVAL = 12,
        SYS_KEY_CARD_NUMBER_LENGTH = 13,
        SYS_KEY_WIEGAND0_DIRECTION = 14,
        SYS_KEY_WIEGAND0_MODE = 15,
        SYS_KEY_WIEGAND0_PULSE = 16,
        SYS_KEY_WIEGAND0_INTERVAL = 17,
        SYS_KEY_WIEGAND0_TYPE = 18,
        SYS_KEY_WIEGAND1_DIRECTION = 19,
        SYS_KEY_WIEGAND1_MODE = 20,
        SYS_KEY_WIEGAND1_PULSE = 21,
        SYS_KEY_WIEGAND1_INTERVAL = 22,
        SYS_KEY_WIEGAND1_TYPE = 23
    }
}
namespace TorlaRel.UniPassProParams
{
    public enum SystemParametersKeys : uint
    {
        SYS_KEY_USER_MAX = 1,
        SYS_KEY_TEMPLATE_MAX = 2,
        SYS_KEY_TEMPLATES_PER_USER_MAX = 3,
        SYS_KEY_PING_LIVE_MAX = 4,
        SYS_KEY_IDENT_TYPE = 5,
        SYS_KEY_IDENT_MODE = 6,
        SYS_KEY_WORK_MODE = 7,
        SYS_KEY_WORK_MODEL = 8,
        SYS_KEY_DIRECTION = 9,
        SYS_KEY_MATCHING_LEVEL = 10,
        SYS_KEY_MATH_TYPE = 11,
        SYS_KEY_RELAY_INTERVAL = 12,
        SYS_KEY_CARD_NUMBER_LENGTH = 13,
        SYS_KEY_WIEGAND0_DIRECTION = 14,
        SYS_KEY_WIEGAND0_MODE = 15,
        SYS_KEY_WIEGAND0_PULSE = 16,
        SYS_KEY_WIEGAND0_INTERVAL = 17,
        SYS_KEY_WIEGAND0_TYPE = 18,
        SYS_KEY_WIEGAND1_DIRECTION = 19,
        SYS_KEY_WIEGAND1_MODE = 20,
        SYS_KEY_WIEGAND1_PULSE = 21,
        SYS_KEY_WIEGAND1_INTERVAL = 22,
        SYS_KEY_WIEGAND1_TYPE = 23
    }
}
