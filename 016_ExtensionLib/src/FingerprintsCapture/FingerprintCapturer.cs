/*
 * Captures a fingerprint for a person by one of two routes, chosen by a static flag: through the
 * core connection, by sending a capture request and waiting for session messages, or by opening a
 * device through FPWrapper and enrolling on a worker thread. Both routes share the base class. It
 * subscribes to core messages and loads the person's stored fingers, either from a passed string
 * or by asking the core, then hands them out through one task completion source.
 * CheckQuadeDorRequired must run before Create, because Create reads the flag it sets. Progress
 * text and images reach callers through the Notification and ImageCaptured events, and Dispose
 * unsubscribes and cancels a pending load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using AM.Extension;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using ExtensionLib.Properties;
using QuadeDor;
using DRAREREX.Misc;

namespace ExtensionLib.FingerprintsCapture
{
    /// <summary>
    /// Base for both capture routes: it owns the core subscription and the pending load of stored
    /// fingers, while subclasses supply CaptureAsync and, where needed, InitializeAsync and
    /// OnCoreMessage.
    /// </summary>
    internal abstract class FingerprintCapturer : IFingerprintCapturer, IDisposable
    {
        internal static bool CheckQuadeDorRequired(string readerType)
        {
            // Stores the answer in the shared static flag as well as returning it, and later
            // Create calls use that stored value until this runs again; any reader type other than
            // the one literal selects the core-session route.
            return _isQuadeDorRequired = readerType != "HIK_CR_K1F820_F";
        }
        internal static IFingerprintCapturer Create(IExtensionData extensionData, Dictionary<string, object> extensionParams)
        {
            string fingersBackup = null;
            // When the key is absent or its value is not a string, null is passed to the
            // constructor as the stored data.
            if (extensionParams.ContainsKey("hik_fingers"))
                fingersBackup = extensionParams["hik_fingers"] as string;

            // Reads the flag set by the last CheckQuadeDorRequired call; until such a call it is
            // false, which selects the direct device route.
            if (_isQuadeDorRequired)
                return new QuadeDorCapturer(extensionData, fingersBackup);
            else
                return new DirectDeviceCapturer(extensionData, fingersBackup);
        }

        /// <summary>
        /// The load source is created before the early return, so GetCurrentOptionsAsync always has
        /// a task to await; without a person id that task fails at once.
        /// </summary>
        protected FingerprintCapturer(IExtensionData extentionData, string storedFingersData)
        {
            if (extentionData == null)
                throw new ArgumentNullException(nameof(extentionData));

            this.CoreConnector = extentionData.CoreConnector;
            // Subscribed before the load request below so the GET_PERSON_FINGERS reply cannot
            // arrive before the handler exists; Dispose removes this handler.
            this.CoreConnector.OnCoreMessage += this.coreConnector_OnCoreMessage;
            this._dataLoad = new TaskCompletionSource<Dictionary<byte, FingerprintOption>>();

            if (string.IsNullOrWhiteSpace(extentionData.PersonId))
            {
                this._dataLoad.TrySetException(new Exception("No user data available"));
                return;
            }

            Dictionary<byte, FingerprintOption> options;
            // A parsable stored string completes the load at once; otherwise the core is asked,
            // and coreConnector_OnCoreMessage completes the load when the reply comes.
            if (FingerprintOption.TryParseOptions(storedFingersData, out options))
                this._dataLoad.TrySetResult(options);
            else
                this.CoreConnector.NotifyEvent("GET_PERSON_FINGERS", "person_id", extentionData.PersonId);
        }

        /// <summary>
        /// Does no setup here, so callers can always await this before CaptureAsync; the
        /// core-session route overrides it to wait for the session to be accepted.
        /// </summary>
        public virtual Task InitializeAsync(System.Threading.CancellationToken token)
        {
            return Task.FromResult(true);
        }
        /// <summary>
        /// A completed load is returned straight away, and Result rethrows a failed or canceled
        /// load wrapped in AggregateException. Otherwise the token is tied to the shared completion
        /// source, so canceling it cancels the load for every caller and for all later calls, not
        /// only this one.
        /// </summary>
        public async Task<Dictionary<byte, FingerprintOption>> GetCurrentOptionsAsync(System.Threading.CancellationToken token)
        {
            if (this._dataLoad.Task.IsCompleted)
                return this._dataLoad.Task.Result;

            // The registration is disposed when the await ends, so a later cancel of this token no
            // longer touches the load.
            using (token.Register(() => this._dataLoad.TrySetCanceled()))
            {
                return await this._dataLoad.Task;
            }
        }

        public abstract Task<FingerprintOption> CaptureAsync(int fingerNumber, System.Threading.CancellationToken token);

        protected bool IsDisposed
        {
            get;
            private set;
        }
        protected ICoreConnector CoreConnector
        {
            get;
            private set;
        }

        public event NotificationHandler Notification;
        public event ImageCapturedHandler ImageCaptured;

        /// <summary>
        /// Handles the fingers reply for every subclass and forwards all other actions to
        /// OnCoreMessage. A missing or unparsable hik_fingers value yields an empty dictionary, so
        /// the load still completes, and TrySetResult ignores any reply after the first.
        /// </summary>
        private void coreConnector_OnCoreMessage(object sender, CoreMessageArgs e)
        {
            if (e.Event.Action == "GET_PERSON_FINGERS")
            {
                var paramStr = e.Event.GetParam("hik_fingers");
                if (paramStr == null || !FingerprintOption.TryParseOptions(paramStr, out var res))
                    res = new Dictionary<byte, FingerprintOption>();

                _dataLoad.TrySetResult(res);
            }
            else
                OnCoreMessage(e);
        }
        protected virtual void OnCoreMessage(CoreMessageArgs e)
        {
        }
        protected virtual void OnNotification(string message)
        {
            this.Notification?.Invoke(this, new NotificationEventArgs(message));
        }
        protected virtual void OnImageCaptured(Image image)
        {
            this.ImageCaptured?.Invoke(this, new ImageEventArgs(image));
        }

        /// <summary>
        /// Cancels a still pending load so waiting callers end with cancellation; TrySetCanceled
        /// does nothing if the load already completed. A second call skips the cleanup because
        /// IsDisposed is already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                if (this.CoreConnector != null)
                    this.CoreConnector.OnCoreMessage -= this.coreConnector_OnCoreMessage;

                if (this._dataLoad != null)
                    this._dataLoad.TrySetCanceled();
            }

            IsDisposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Process-wide choice of route, shared by every instance and written only by
        /// CheckQuadeDorRequired.
        /// </summary>
        private static bool _isQuadeDorRequired;
        /// <summary>
        /// Completed once, by the constructor, the core reply, a canceled token or Dispose;
        /// whichever comes first wins.
        /// </summary>
        private TaskCompletionSource<Dictionary<byte, FingerprintOption>> _dataLoad;

        #region Inner classes
        /// <summary>
        /// Drives capture through the core: it requests a start by message and completes its tasks
        /// from the SESSION_ messages that arrive through OnCoreMessage.
        /// </summary>
        private class QuadeDorCapturer : FingerprintCapturer
        {
            /// <summary>
            /// Finger number of the current capture, written into the result when finger data
            /// arrives.
            /// </summary>
            private int _fingerNumber;
            /// <summary>
            /// Replaced on each CaptureAsync, so only the latest capture receives data or errors;
            /// finger data arriving before any capture is ignored.
            /// </summary>
            private TaskCompletionSource<FingerprintOption> _capture;
            private TaskCompletionSource<bool> _sessionInit;

            internal QuadeDorCapturer(IExtensionData extentionData, string storedFingersData)
                : base(extentionData, storedFingersData)
            {
                this._sessionInit = new TaskCompletionSource<bool>();
            }

            /// <summary>
            /// Completes when SESSION_ACCEPTED arrives, throws with the reject reason on
            /// SESSION_REJECTED, or ends canceled by the token; the session source is never reset,
            /// so a later call returns that same outcome.
            /// </summary>
            public override async Task InitializeAsync(System.Threading.CancellationToken token)
            {
                using (token.Register(() => this._sessionInit.TrySetCanceled()))
                {
                    await this._sessionInit.Task;
                }
            }
            /// <summary>
            /// The completion source and token registration exist before the request goes out, so a
            /// quick reply finds them; only one capture is tracked at a time, since each call
            /// replaces _capture and _fingerNumber.
            /// </summary>
            public async override Task<FingerprintOption> CaptureAsync(int fingerNumber, System.Threading.CancellationToken token)
            {
                _fingerNumber = fingerNumber;
                _capture = new TaskCompletionSource<FingerprintOption>();

                using (token.Register(() => this._capture.TrySetCanceled()))
                {
                    CoreConnector.DoReact("START_CAPTURE_FINGER", "finger_number", fingerNumber);
                    return await _capture.Task;
                }
            }

            protected override void OnCoreMessage(CoreMessageArgs e)
            {
                switch (e.Event.Action)
                {
                    case "SESSION_ACCEPTED":
                        this._sessionInit.TrySetResult(true);
                        break;
                    case "SESSION_REJECTED":
                        this._sessionInit.TrySetException(new Exception(string.Format("Session rejected ({0})", e.Event.GetParam("reject_reason"))));
                        break;
                    case "SESSION_FINGER_DATA":
                        onFingerprintData(e.Event);
                        break;
                    case "SESSION_FINGER_IMAGE":
                        // The bitmap arrives base64-encoded, with its width and height as separate
                        // parameters.
                        OnImageCaptured(Utils.CreateFingerBitmap(
                            Convert.FromBase64String(e.Event.GetParam("bitmap")),
                            e.Event.GetParamAsInt32("width"),
                            e.Event.GetParamAsInt32("height")));
                        break;
                    case "SESSION_MESSAGE":
                        OnNotification(e.Event.GetParam("info"));
                        break;
                    case "SESSION_BIO_FAILED":
                        onError(e.Event.GetParam("info"));
                        break;
                }
            }
            /// <summary>
            /// A message lacking any of the three template parameters still completes the capture,
            /// with a null template, quality 0 and size 0; the device info and time are whatever
            /// TryParseFromMessage writes to its out parameters.
            /// </summary>
            private void onFingerprintData(DRAREREX.Misc.Msg data)
            {
                if (this._capture == null)
                    return;

                byte[] fpTemplate = null;
                byte fpQuality = 0;
                uint fpTemplateSize = 0;

                if (data.ContainsParam("finger_t") && data.ContainsParam("finger_q") && data.ContainsParam("finger_tl"))
                {
                    fpTemplate = Convert.FromBase64String(data.GetParam("finger_t"));
                    // The byte cast keeps only the low 8 bits; for example, a quality of 300
                    // becomes 44.
                    fpQuality = (byte)data.GetParamAsInt32("finger_q");
                    fpTemplateSize = (uint)data.GetParamAsInt32("finger_tl");
                }
                CaptureDeviceInfo devInfo;
                DateTime captureDT;
                CaptureDeviceInfo.TryParseFromMessage(data, out devInfo, out captureDT);

                this._capture.TrySetResult(new FingerprintOption(fpTemplate, fpQuality, fpTemplateSize, (byte)_fingerNumber, captureDT, devInfo));
            }
            /// <summary>
            /// Fails the current capture with the message text; when no capture has started,
            /// nothing happens.
            /// </summary>
            private void onError(string message)
            {
                this._capture?.TrySetException(new Exception(message));
            }
        }
        /// <summary>
        /// Opens the device for each capture, enrolls synchronously on a thread-pool thread and
        /// closes the device again; progress arrives through the static FPWrapper.EnrollEvent.
        /// </summary>
        private sealed class DirectDeviceCapturer : FingerprintCapturer
        {
            /// <summary>
            /// Maps wrapper result codes to localized texts for the exceptions that capture throws.
            /// </summary>
            static readonly IReadOnlyDictionary<FPWrapper.Errors, string> _errorMsgs = new Dictionary<FPWrapper.Errors, string>()
            {
                { FPWrapper.Errors.SUCCESS, Resources.ErrorSuccess },
                { FPWrapper.Errors.CONNECTION_ERR, Resources.ErrorConnection },
                { FPWrapper.Errors.TIMEOUT, Resources.ErrorTimeout },
                { FPWrapper.Errors.ENROLL_FAIL, Resources.ErrorTryAgain },
                { FPWrapper.Errors.PARAM_ERR, Resources.ErrorSystemFail },
            };

            internal DirectDeviceCapturer(IExtensionData extensionData, string storedFingersData)
                : base(extensionData, storedFingersData)
            {
                // EnrollEvent is static, so it holds a reference to this instance until
                // Dispose(true) removes the handler.
                FPWrapper.EnrollEvent += onFPEvent;
            }
            public override Task<FingerprintOption> CaptureAsync(int fingerNumber, System.Threading.CancellationToken token)
            {
                // A token already canceled before the start cancels the task without running
                // capture; after that, cancellation is checked only between device steps, not
                // during enrollment.
                return Task.Run(() => capture(fingerNumber, token), token);
            }
            private FingerprintOption capture(int fingerNumber, System.Threading.CancellationToken token)
            {
                var result = FPWrapper.FPModule_OpenDevice();
                if (result != FPWrapper.Errors.SUCCESS)
                    throw new Exception(_errorMsgs[result]);
                token.ThrowIfCancellationRequested();

                // From here on the device is closed in finally, whether the steps succeed, throw
                // or are canceled.
                try
                {
                    string sdkVersion, devVersion;
                    byte templLength;
                    Byte[] template;
                    // The three calls run in order and stop at the first failure; result then
                    // holds that call's code, which picks the message.
                    if (!FPWrapper.TryGetSDKVersion(out sdkVersion, out result) || !FPWrapper.TryGetDeviceInfo(out devVersion, out result) || !FPWrapper.TryEnroll(out templLength, out template, out result))
                        throw new Exception(_errorMsgs[result]);
                    token.ThrowIfCancellationRequested();

                    // The second argument takes templLength and the third the actual array length.
                    // The capture time is local time, and an empty string and Guid.Empty fill two
                    // of the device fields.
                    return new FingerprintOption(template, templLength, Convert.ToUInt32(template.Length), (byte)fingerNumber, DateTime.Now, new CaptureDeviceInfo(
                        CoreConnector.ReaderCoreType, CoreConnector.ReaderCoreId, string.Empty, Guid.Empty, devVersion, sdkVersion));
                }
                finally
                {
                    FPWrapper.FPModule_CloseDevice();
                }
            }
            /// <summary>
            /// Turns wrapper messages into the base events; other message types are ignored.
            /// </summary>
            private void onFPEvent(object source, QuadeDor.EnrollEventArgs args)
            {
                switch (args.MsgType)
                {
                    case FPWrapper.Messages.CAPTURED_IMAGE:
                        var image = args.Parameter as FPImage;
                        OnImageCaptured(Utils.CreateFingerBitmap(image.ImageBytes, image.Width, image.Height));
                        break;
                    case FPWrapper.Messages.ENROLL_TIME:
                        OnNotification("EnrollCount");
                        break;
                    case FPWrapper.Messages.PRESS_FINGER:
                        OnNotification(Resources.PressFinger);
                        break;
                    case FPWrapper.Messages.RISE_FINGER:
                        OnNotification(Resources.RemoveFinger);
                        break;
                }
            }

            #region Dispose
            /// <summary>
            /// Passes false, so the static handler and the core subscription stay attached, and
            /// only IsDisposed is set.
            /// </summary>
            ~DirectDeviceCapturer()
            {
                Dispose(false);
            }
            /// <summary>
            /// Removes the static handler only on an explicit Dispose, then lets the base drop its
            /// core subscription and cancel the load.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    FPWrapper.EnrollEvent -= onFPEvent;
                base.Dispose(disposing);
            }
            #endregion
        }
        #endregion
    }
}
