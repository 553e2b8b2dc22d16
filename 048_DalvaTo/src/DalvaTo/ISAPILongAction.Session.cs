/*
 * Wraps one long-running remote JSON configuration session on the native SDK, so callers can push
 * request bodies one at a time and wait for each reply. Start opens the session with the URL held
 * in unmanaged memory and registers callback. SendOne serializes a C, sends it, and blocks on a
 * TaskCompletionSource that callback completes when a DATA message arrives, parsed as R. Only one
 * SendOne may be pending at a time. A timeout stops the whole session, so Start must succeed again
 * before further sends.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace DalvaTo
{
    internal class ISAPILongAction<C, R> : IDisposable where C : class where R : class
    {
        private bool _disposed;
        private readonly string _url;
        private readonly int _sessionId;
        private IntPtr _inBufferPtr;
        private int _operationHandle;
        /// <summary>
        /// Non-null only while a SendOne is waiting; callback completes it, and when it is null
        /// incoming results are dropped.
        /// </summary>
        private TaskCompletionSource<R> _sendResult;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable for as long as the
        /// session may invoke it.
        /// </summary>
        private DalvaTo.fRemoteConfigCallback _callbackDelegate;

        internal ISAPILongAction(int sessionId, string url)
        {
            _disposed = false;
            _url = url;
            _sessionId = sessionId;
            _inBufferPtr = Marshal.StringToHGlobalAnsi(_url);
            _sendResult = null;
            _operationHandle = -1;
            _callbackDelegate = callback;
        }

        /// <summary>
        /// Handles each SDK message for the session. A DATA payload is first copied out of native
        /// memory, then parsed. If it is not valid JSON or parses to null, the pending send
        /// completes with null. STATUS and PROGRESS messages are only traced. Any other type also
        /// completes the pending send with null.
        /// </summary>
        private void callback(NetSDKCallbackTypesEnum dwType, IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            switch (dwType)
            {
                case NetSDKCallbackTypesEnum.DATA:
                    byte[] buffer = new byte[dwBufLen];
                    Marshal.Copy(lpBuffer, buffer, 0, buffer.Length);
                    string dataStr = QuadeDor.Utils.ByteArrayToString(buffer);
                    R data = null;
                    try
                    {
                        data = JsonConvert.DeserializeObject<R>(dataStr);
                    }
                    catch (JsonException)
                    {
                    }
                    if (data == null)
                    {
                        Trace.WriteLine(string.Format("hik: long op callback data bad. Size: {0}, data: {1}", dwBufLen, dataStr));
                        if (_sendResult != null)
                            _sendResult.SetResult(default(R));
                    }
                    else
                    {
                        if (_sendResult != null)
                            _sendResult.SetResult(data);
                    }
                    break;
                case NetSDKCallbackTypesEnum.STATUS:
                    CallbackStatus statusCode = (CallbackStatus)Marshal.ReadInt32(lpBuffer);
                    Trace.WriteLine(string.Format("hik: long op callback status: {0}", statusCode));
                    break;
                case NetSDKCallbackTypesEnum.PROGRESS:
                    Trace.WriteLine("hik: long op callback progress.");
                    break;
                default:
                    Trace.WriteLine(string.Format("hik: long op callback UNKNOWN!. {0}", dwType));
                    if (_sendResult != null)
                        _sendResult.SetResult(default(R));
                    break;
            }
        }

        /// <summary>
        /// Returns the reply, or null in three cases: the content serializes to blank text, the
        /// reply is unusable, or timeout milliseconds pass (10000 by default).
        /// </summary>
        internal R SendOne(C content, int timeout = 10000)
        {
            if (_disposed)
                throw new ObjectDisposedException(string.Format("ISAPIPutOrPostLong<{0}>", typeof(C).Name));

            if (_operationHandle == -1)
                throw new InvalidOperationException("Long operation has not been started yet!");

            if (_sendResult != null)
                throw new InvalidOperationException("Previous SendOne not yet completed");

            var jsonSerializerSettings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Formatting = Formatting.Indented
            };
            string jsonString = JsonConvert.SerializeObject(content, jsonSerializerSettings);
            if (string.IsNullOrWhiteSpace(jsonString))
                return default(R);

            var inBuffer = Encoding.UTF8.GetBytes(jsonString);
            var buffer = Marshal.AllocHGlobal(inBuffer.Length);
            Marshal.Copy(inBuffer, 0, buffer, inBuffer.Length);

            // Created before the send, so a reply delivered while NET_DVR_SendRemoteConfig is
            // still running finds a pending task.
            _sendResult = new TaskCompletionSource<R>();

            // The result of this call is not read; the outcome is judged only by the wait below.
            DalvaTo.NET_DVR_SendRemoteConfig(_operationHandle, LongCfgSendDataTypesEnum.ENUM_SEND_JSON_DATA, buffer, (uint)inBuffer.Length);

            // On timeout the task is cancelled, the field is cleared and the session is stopped. A
            // late DATA message then finds no pending send, and the caller must Start again.
            if (!_sendResult.Task.Wait(timeout))
            {
                Marshal.FreeHGlobal(buffer);
                _sendResult.SetCanceled();
                _sendResult = null;

                DalvaTo.NET_DVR_StopRemoteConfig(_operationHandle);
                _operationHandle = -1;
                return default(R);
            }
            Marshal.FreeHGlobal(buffer);
            var taskResult = _sendResult.Task.Result;
            _sendResult = null;
            return taskResult;
        }

        /// <summary>
        /// Returns false when the SDK hands back -1; the handle is then still -1, so Start may be
        /// tried again. Throws if already started or disposed.
        /// </summary>
        internal bool Start()
        {
            if (_disposed)
                throw new ObjectDisposedException(string.Format("ISAPIPutOrPostLong<{0}>", typeof(C).Name));

            if (_operationHandle != -1)
                throw new InvalidOperationException("Long operation already started!");

            _operationHandle = DalvaTo.NET_DVR_StartRemoteConfig(_sessionId, (uint)(CommandsEnum.NET_DVR_JSON_CONFIG), _inBufferPtr, (uint)_url.Length, _callbackDelegate, IntPtr.Zero);
            return _operationHandle != -1;
        }

        /// <summary>
        /// A second call throws ObjectDisposedException. The session is stopped before the delegate
        /// and the URL buffer it was started with are released.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                throw new ObjectDisposedException(string.Format("ISAPIPutOrPostLong<{0}>", typeof(C).Name));

            _disposed = true;

            if (_operationHandle != -1)
            {
                DalvaTo.NET_DVR_StopRemoteConfig(_operationHandle);
                _operationHandle = -1;
            }
            
            _callbackDelegate = null;

            if (_inBufferPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_inBufferPtr);
                _inBufferPtr = IntPtr.Zero;
            }
        }
    }
}
