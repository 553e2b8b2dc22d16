using System;
using System.Drawing;

namespace ExtentionLib
{
    internal static class ExtRequests
    {
        /// <summary>
        /// Запрос на получение данных
        ///
        /// query = { GET_PERSON_FINGERS: '00000000-0000-0000-0000-000000000000' }
        ///    GET_PERSON_FINGERS - константа;
        ///    00000000-0000-0000-0000-000000000000 - id записи из базы users
        ///
        /// Ответ:
        ///    null - если в базе ничего нет
        ///    данные в base64
        /// </summary>
        internal const String GET_PERSON_FINGERS = "GET_PERSON_FINGERS";
    }

    /// <summary>
    /// The three per-image callbacks share a bufferIndex so that an image or failure can be matched
    /// to the capture it belongs to.
    /// </summary>
    internal interface IFingerManager
    {
        void ProcessInfoMessage(String echo);
        void ProcessDeviceParameters(ScannerData prms);
        void ProcessBeginFinger(Int32 bufferIndex);
        void ProcessFingerImage(int bufferIndex, Bitmap bitmap);
        void ProcessFingerFailed(Int32 bufferIndex, String echo);
        void ProcessTemplateCompleted(zk.run.FPData fpData);
        void ProcessTemplateCanceled();
        void ProcessTemplateFailed(String echo);
    }

    /// <summary>
    /// Each member carries an explicit, non-consecutive number, so members may be reordered but
    /// must keep their values.
    /// </summary>
    internal enum ParamCodes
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
        /// <summary>
        /// Устанавливается после открытия сканера.
        /// Код символьной строки шаблона пальцевого отпечатка (строка base64).
        /// </summary>
        ISOANSI = 10001
    }

    /// <summary>
    /// Zero means success and every failure code is negative, except ALREADY_INIT, which is
    /// positive, so a check for values below OK never counts it as a failure.
    /// </summary>
    internal enum SDKError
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
        /// <summary>
        /// The gaps at -15, -16, -19 and -21 are deliberate, so new members must not fill them by
        /// inference.
        /// </summary>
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
        /// Этот код возвращается, когда отпечаток уже есть в базе.
        /// </summary>
        ALREADY_EXISTS = -500
    }
}
