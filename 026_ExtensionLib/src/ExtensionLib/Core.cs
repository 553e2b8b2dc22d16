/*
 * Groups the string constants for session message names, device identifiers, parameter keys and
 * reaction names, and declares the interface for a fingerprint capture dialog that is shown
 * modally and then returns its collected data as two strings.
 */
namespace ExtensionLib {
    /// <summary>
    /// Константы сообщений
    /// </summary>
    internal static class ExtConsts {
        internal const string SESSION_ACCEPTED = "SESSION_ACCEPTED";
        internal const string SESSION_REJECTED = "SESSION_REJECTED";
        internal const string SESSION_MESSAGE = "SESSION_MESSAGE";
        internal const string SESSION_FINGER_DATA = "SESSION_FINGER_DATA";
        internal const string REJECT_REASON = "reject_reason";
    }

    /// <summary>
    /// Соотношение параметров ПО и устройств
    /// </summary>
    internal static class ExtDevices {
        /// <summary>
        /// Each value is a device identifier string, and the field name can differ from it; for
        /// example, TORLAREL4 holds "BSVEINS_BS4".
        /// </summary>
        internal const string FS80 = "FS80CR";
        internal const string TORLAREL4 = "BSVEINS_BS4";
        internal const string TORLAREL5 = "BSVEINS_BS5M";
    }

    /// <summary>
    /// Параметры ПО
    /// </summary>
    internal static class ExtParams {
        internal const string TORLAREL2_FINGERPRINT = "torlarel2_fingerprint";
        internal const string TORLAREL2_FINGERPRINT_INFO = "torlarel2_fingerprint_info";
        internal const string SESSION_INFO = "info";
        internal const string SESSION_FINGER_T = "finger_template";
        internal const string SESSION_FINGER_Q = "finger_quality";
        internal const string QUALITY = "quality";
    }

    /// <summary>
    /// Константы реакции на сообщения
    /// </summary>
    internal static class ExtReacts {
        internal const string GET_PERSON_FINGERS = "GET_PERSON_FINGERS";
        internal const string START_CAPTURE_FINGER = "START_CAPTURE_FINGER";
    }

    /// <summary>
    /// Абстракция формы для захвата отпечатков
    /// </summary>
    internal interface IFingerCaptureForm : System.IDisposable {
        /// <summary>
        /// Matches the Windows Forms Form.ShowDialog signature, so a Form subclass satisfies this
        /// member and IDisposable through inherited members.
        /// </summary>
        System.Windows.Forms.DialogResult ShowDialog();

        /// <summary>
        /// Returns two strings, and the interface does not fix what Item1 and Item2 hold, so
        /// implementers and callers must agree on that order.
        /// </summary>
        System.Tuple<string, string> GetFingersData();
    }
}
