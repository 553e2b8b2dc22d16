/*
 * Drives one fingerprint scanner and matcher on behalf of a single external extension session.
 * Capture and verification requests arrive as extension messages and are queued on a TaskManager,
 * so they run one after another off the message-handling thread. Each request is answered with a
 * success or fail message tagged with its operation_session_guid. Scanner initialization is queued
 * first in onInit, so requests queued later run after it. The security level comes from object
 * parameters and is copied when a verification request arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using SolveTra.Fingerprints.Intellect;
using Suprema;

namespace QuadeDor.suprema_cr_run.IntellectObjects
{
    class SupremaCr : TreeBase
    {
        /// <summary>
        /// Upper bound in milliseconds (10 s) on waiting for an acceptable frame. After it passes,
        /// the capture is aborted and a Timeout failure is sent.
        /// </summary>
        private const int CAPTURE_TIME = 10000;
        /// <summary>
        /// Byte size of the buffer passed to Extract, also set as the scanner's TemplateSize. The
        /// whole buffer is base64-encoded in the reply: 384 bytes become 512 characters.
        /// </summary>
        private const int TEMPLATE_SIZE = 384;

        /// <summary>
        /// The single accepted extension session, or null when the slot is free. Every reply is
        /// sent to it.
        /// </summary>
        private ISession _extSession;
        /// <summary>
        /// Runs scanner init, captures and verifications strictly one after another.
        /// </summary>
        private TaskManager _taskManager;
        private UFScannerManager _scannerManager;
        /// <summary>
        /// Matcher security level from the _security_level parameter. It is refreshed on init and
        /// on each parameter change.
        /// </summary>
        private int _securityLevel;

        public SupremaCr(string id, CreateChildDelegate creator) : base(id, creator, true, false)
        {
            initExtentionManager();

            _taskManager = new TaskManager();
            _extSession = null;
            _scannerManager = new UFScannerManager((ISynchronizeInvoke)Program.MainForm);
        }

        /// <summary>
        /// Scanner Init is queued rather than run inline, so a capture queued afterwards starts
        /// only after Init returns. An init failure is reported as an ERROR message, not thrown.
        /// Parameters are read synchronously right away.
        /// </summary>
        protected override void onInit(Msg message)
        {
            _taskManager.Add
            (
                () =>
                {
                    var initStatus = _scannerManager.Init();
                    if (initStatus != UFS_STATUS.UFS_OK)
                        SendMessage("ERROR", ErrorHelper.GetString(initStatus));
                }
            );
            setParams(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            setParams(DrarerexParams);
        }

        private void setParams(Msg msg)
        {
            _securityLevel = msg.GetParamAsInt32("_security_level");
        }

        /// <summary>
        /// Admits one session at a time. The first gets PEXT_SESSION_ACCEPTED and becomes the
        /// target of all replies; any other session is rejected with an info text while that one is
        /// active.
        /// </summary>
        protected override void onExtentionSessionStarted(ISession session, Msg message)
        {
            if (_extSession == null)
            {
                _extSession = session;
                sendExtentionMessage(session, "PEXT_SESSION_ACCEPTED");
            }
            else
                sendExtentionMessage(session, "PEXT_SESSION_REJECTED", "info", "Another session in progress!");
        }

        protected override void onExtentionSessionMessage(ISession session, Msg message)
        {
            // Messages from any session other than the accepted one are dropped silently. Actions
            // other than the two below get no reply.
            if (_extSession == null || _extSession != session)
                return;

            switch (message.Action)
            {
                case "PEXT_FINGERPRINTS_CAPTURE":
                    capture(message);
                    break;
                case "PEXT_FINGERPRINTS_VERIFICATION":
                    verification(message);
                    break;
            }
        }

        /// <summary>
        /// Clears the slot only if the ending session is the accepted one, so a rejected session
        /// ending does not unseat the active one.
        /// </summary>
        protected override void onExtentionSessionEnded(ISession session)
        {
            if (_extSession != null && _extSession == session)
                _extSession = null;
        }

        protected override void onDisable()
        {
            release();
        }

        protected override void onDelete()
        {
            release();
        }

        public override void Release()
        {
            base.Release();
            release();
        }

        /// <summary>
        /// Common teardown for onDisable, onDelete and Release. It uninitializes the scanner
        /// manager directly, not through the task queue.
        /// </summary>
        void release()
        {
            _scannerManager.Uninit();
        }

        /// <summary>
        /// Queues one capture. It checks the mode, refreshes the scanner list, then takes frames
        /// from the first scanner until one reaches the requested quality or CAPTURE_TIME passes.
        /// It replies with that frame's image, template and quality.
        /// </summary>
        void capture(Msg msg)
        {
            _taskManager.Add(() =>
            {
                // Only capture_mode 0 is handled. Any other value fails at once with the matcher's
                // not-supported text.
                if (msg.GetParamAsInt32("capture_mode") != 0)
                {
                    sendFingerprintCaptureFail(msg, ErrorHelper.GetString(UFM_STATUS.UFM_ERR_NOT_SUPPORTED));
                    return;
                }

                // A non-OK status from Update ends the request with its mapped message before any
                // scanner is touched.
                UFS_STATUS status = _scannerManager.Update();
                if (status != UFS_STATUS.UFS_OK)
                {
                    sendFingerprintCaptureFail(msg, ErrorHelper.GetString(status));
                    return;
                }

                // Always uses the first listed scanner; a null entry fails with NotFoundScanner.
                var scanner = _scannerManager.Scanners[0];
                if (scanner == null)
                {
                    sendFingerprintCaptureFail(msg, Properties.Resources.NotFoundScanner);
                    return;
                }

                // State shared between this task and the capture callback. The callback writes
                // template, enrollQuality and image and sets the event; this task reads them after
                // the wait.
                var manualResetEvent = new ManualResetEventSlim(false);
                var quality = msg.GetParamAsInt32("quality");
                var template = new byte[TEMPLATE_SIZE];
                var enrollQuality = 0;
                Bitmap image = null;
                // Called per frame. Returns 1 when no finger is on or the extracted quality is
                // below the threshold: with quality 60, a frame scoring 55 is skipped and one
                // scoring 72 is kept. Extract writes into the same template buffer on every call,
                // so after acceptance the buffer holds the accepted frame's template.
                UFS_CAPTURE_PROC proc = (sender, e) =>
                {
                    if (!e.FingerOn)
                        return 1;

                    int fingerDetected = 0;
                    scanner.Extract(template, out fingerDetected, out enrollQuality);
                    if(enrollQuality < quality)
                        return 1;

                    image = e.ImageFrame;
                    manualResetEvent.Set();

                    return 0;
                };
                // The handler is attached before StartCapturing so it is in place when the first
                // frame is reported.
                scanner.CaptureEvent += proc;
                scanner.Timeout = 0;
                scanner.TemplateSize = TEMPLATE_SIZE;

                status = scanner.StartCapturing();
                if (status != UFS_STATUS.UFS_OK)
                {
                    sendFingerprintCaptureFail(msg, ErrorHelper.GetString(status));
                    return;
                }

                // On timeout the capture is aborted and then the handler detached. Only a Timeout
                // failure is sent; any partial template is dropped.
                if (!manualResetEvent.Wait(CAPTURE_TIME))
                {
                    scanner.AbortCapturing();
                    scanner.CaptureEvent -= proc;
                    sendFingerprintCaptureFail(msg, Properties.Resources.Timeout);
                    return;
                }

                // Reached only after the event was set, so image and enrollQuality hold the
                // accepted frame's values.
                scanner.CaptureEvent -= proc;
                sendFingerprintCaptureSuccess(msg, FingerprintIntellectFingerTypes.Undefined, image, enrollQuality, template);
            });
        }

        /// <summary>
        /// Sends an intermediate status text for a capture, keyed by the same
        /// operation_session_guid as the final reply.
        /// </summary>
        void sendFingerprintCaptureProcess(Msg sourceMsg, string text)
        {
            sendExtentionMessage(_extSession, "PEXT_FINGERPRINTS_CAPTURE_PROCESS", new Dictionary<string, object>
            {
                { "operation_session_guid", sourceMsg.GetParam("operation_session_guid") },
                { "text", text }
            });
        }

        /// <summary>
        /// Builds a one-item result in indexed-key form: count 1, then finger_type.0, template.0,
        /// image.0, has_quality.0 and quality.0. The verification reply uses the same shape for
        /// many items. Template and BMP image bytes are sent as base64.
        /// </summary>
        void sendFingerprintCaptureSuccess(Msg sourceMsg, FingerprintIntellectFingerTypes fingerTypeArray, Bitmap image, int enrollQualityArray, byte[] templateArray)
        {
            var dictionary = new Dictionary<string, object>
            {
                { "operation_session_guid", sourceMsg.GetParam("operation_session_guid") }, { "count", 1 }
            };
            dictionary[string.Format("finger_type.{0}", 0)] = (int)fingerTypeArray;
            dictionary[string.Format("template.{0}", 0)] = Convert.ToBase64String(templateArray);
            dictionary[string.Format("image.{0}", 0)] = Convert.ToBase64String(bitmapToByteArray(image));
            dictionary[string.Format("has_quality.{0}", 0)] = true;
            dictionary[string.Format("quality.{0}", 0)] = enrollQualityArray;

            sendExtentionMessage(_extSession, "PEXT_FINGERPRINTS_CAPTURE_SUCCESS", dictionary);
        }

        void sendFingerprintCaptureFail(Msg sourceMsg, string error)
        {
            sendExtentionMessage(_extSession, "PEXT_FINGERPRINTS_CAPTURE_FAIL", new Dictionary<string, object>
            {
                { "operation_session_guid", sourceMsg.GetParam("operation_session_guid") },
                { "error", error }
            });
        }

        /// <summary>
        /// Encodes the frame as BMP. ToArray copies the stream's full contents regardless of its
        /// current position.
        /// </summary>
        byte[] bitmapToByteArray(Bitmap bitmap)
        {
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Bmp);
            return stream.ToArray();
        }

        /// <summary>
        /// Queues verification of count template pairs. All pairs are decoded first, then each pair
        /// is compared with one UFMatcher. A single reply carries every result or the first error.
        /// </summary>
        void verification(Msg msg)
        {
            // Copied before queuing, so the request uses the level in effect when it arrived, even
            // if parameters change while it waits in the queue.
            var securityLevel = this._securityLevel;

            _taskManager.Add(() =>
            {
                int count = msg.GetParamAsInt32("count");
                var templateList = new List<Tuple<byte[], byte[]>>();
                // Pair i comes from template1.i and template2.i. With count 2 the keys read are
                // template1.0, template2.0, template1.1 and template2.1. A count of 0 or less
                // reads nothing and, if the matcher initializes, replies success with count 0.
                for(int i = 0; i < count; ++i)
                {
                    Tuple<byte[], byte[]> desc = null;

                    // Any exception while reading or decoding a pair fails the whole request with
                    // FormatError, and no matching is attempted.
                    try
                    {
                        desc = Tuple.Create<byte[], byte[]>
                        (
                             Convert.FromBase64String(msg.GetParam(String.Format("template1.{0}", i))),
                             Convert.FromBase64String(msg.GetParam(String.Format("template2.{0}", i)))
                        );
                    }
                    catch
                    {
                        sendFingerprintVerificationFail(msg, Properties.Resources.FormatError);
                        return;
                    }

                    templateList.Add(desc);
                }

                // A new matcher is created for each request. Its InitResult is checked before use,
                // and on failure that status's text is sent.
                var matcher = new UFMatcher();
                if (matcher.InitResult != UFM_STATUS.UFM_OK)
                {
                    sendFingerprintVerificationFail(msg, ErrorHelper.GetString(matcher.InitResult));
                    return;
                }
                matcher.SecurityLevel = securityLevel;

                System.Collections.Generic.List<Tuple<bool, float>> verificationList = new System.Collections.Generic.List<Tuple<bool, float>>();
                for (int i = 0; i < templateList.Count; ++i)
                {
                    float score = 0;
                    bool matched = false;
                    // Compares both decoded arrays at their full lengths. Score and matched come
                    // back through out parameters.
                    UFM_STATUS status = matcher.VerifyEx(templateList[i].Item1, templateList[i].Item1.Length, templateList[i].Item2, templateList[i].Item2.Length, out score, out matched);
                    if (status != UFM_STATUS.UFM_OK)
                    {
                        // The matcher is deleted on this error path as well as after the loop. The
                        // first failing pair stops all remaining comparisons.
                        matcher.Delete();
                        sendFingerprintVerificationFail(msg, ErrorHelper.GetString(status));
                        return;
                    }
                    verificationList.Add(Tuple.Create<bool, float>(matched, score));
                }

                matcher.Delete();

                sendFingerprintVerificationSuccess(msg, verificationList);
            });
        }

        /// <summary>
        /// The reply has count and, for each index i, has_match_result.i, match_result.i,
        /// has_match_score.i and match_score.i, in the order the pairs were received.
        /// </summary>
        void sendFingerprintVerificationSuccess(Msg sourceMsg, System.Collections.Generic.List<Tuple<bool, float>> verificationList)
        {
            var dictionary = new Dictionary<string, object>
            {
                { "operation_session_guid", sourceMsg.GetParam("operation_session_guid")}, { "count", verificationList.Count }
            };

            for (int i = 0; i < verificationList.Count; ++i)
            {
                dictionary[string.Format("has_match_result.{0}", i)] = true;
                dictionary[string.Format("match_result.{0}", i)] = verificationList[i].Item1;
                dictionary[string.Format("has_match_score.{0}", i)] = true;
                dictionary[string.Format("match_score.{0}", i)] = verificationList[i].Item2;
            }

            sendExtentionMessage(_extSession, "PEXT_FINGERPRINTS_VERIFICATION_SUCCESS", dictionary);
        }

        void sendFingerprintVerificationFail(Msg sourceMsg, string error)
        {
            sendExtentionMessage(_extSession, "PEXT_FINGERPRINTS_VERIFICATION_FAIL", new Dictionary<string, object>
            {
                { "operation_session_guid", sourceMsg.GetParam("operation_session_guid") },
                { "error", error }
            });
        }
    }
}
