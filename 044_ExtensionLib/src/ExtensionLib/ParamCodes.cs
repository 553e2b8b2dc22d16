/*
 * Numeric scanner parameter codes, grouped into image geometry, reader identity, indicator lights
 * and buzzer, fake-finger and image options, and the template format.
 */
namespace ExtensionLib
{
    enum ParamCodes
    {
        IMG_WIDTH = 1,
        IMG_HEIGHT = 2,
        IMG_DPI = 3,
        IMG_SIZE = 106,

        VID_AND_PIN = 1015,
        ANTI_FAKE = 2002,
        FP_IMAGE = 2004,

        VENDOR = 1101,
        PRODUCT = 1102,
        SERIAL = 1103,

        WHITE_BLINK = 101,
        GREEN_BLINK = 102,
        RED_BLINK = 103,
        BUZZER = 104,

        ISOANSI = 10001
    }
}
