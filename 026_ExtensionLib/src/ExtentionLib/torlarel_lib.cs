/*
 * Groups shared string keys into static classes for session message names, device identifiers,
 * parameter names and reaction names, and declares a disposable dialog contract for capturing
 * finger data.
 */
using System;
using System.Windows.Forms;
using account_manager;
using System.Drawing.Imaging;
using System.Xml.XPath;
using System.Security.Cryptography;
using account_manager.DebugForm;


namespace ExtentionLib
{
    #region constants
    /// <summary>
    /// Session status and message names, plus the key under which a rejection reason is carried.
    /// </summary>
    static class ExtConsts
    {
        internal const string SESSION_ACCEPTED = "SESSION_ACCEPTED";
        internal const string SESSION_REJECTED = "SESSION_REJECTED";
        internal const string SESSION_MESSAGE = "SESSION_MESSAGE";
        internal const string SESSION_FINGER_DATA = "SESSION_FINGER_DATA";
        internal const string REJECT_REASON = "reject_reason";
    }

    /// <summary>
    /// Device identifier strings; the values differ from the constant names, so match on the
    /// values.
    /// </summary>
    static class ExtDevices
    {
        internal const string FS80 = "FS80CR";
        internal const string TORLAREL4 = "BSVEINS_BS4";
        internal const string TORLAREL5 = "BSVEINS_BS5M";
    }

    static class ExtParams
    {
        internal const string TORLAREL2_FINGERPRINT = "torlarel2_fingerprint";
        internal const string TORLAREL2_FINGERPRINT_INFO = "torlarel2_fingerprint_info";

        internal const string SESSION_INFO = "info";
        internal const string SESSION_FINGER_T = "finger_template";
        internal const string SESSION_FINGER_Q = "finger_quality";
        internal const string QUALITY = "quality";
    }

    static class ExtReacts
    {
        internal const string GET_PERSON_FINGERS = "GET_PERSON_FINGERS";
        internal const string START_CAPTURE_FINGER = "START_CAPTURE_FINGER";
    }
    #endregion
    internal interface IFingerCaptureForm : IDisposable
    {
        DialogResult ShowDialog();
        /// <summary>
        /// Returns a pair of strings; the interface does not fix which element holds what, so check
        /// each implementer.
        /// </summary>
        Tuple<string, string> GetFingersData();
    }
}
