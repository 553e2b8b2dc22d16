/*
 * Base class for device actions: each subclass implements DoAction against a logged-in session
 * user id and returns success plus optional userData. Actions that open SDK remote config sessions
 * pass callback to the SDK, which logs each report and signals resetEvent on a final outcome, so
 * DoAction can block on it. setEventOnProcessing and setEventOnError let subclasses also release
 * that wait on PROCESSING or FAILED statuses.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DalvaTo
{
    internal abstract class SDKAction : IDisposable
    {
        /// <summary>
        /// Created unsignaled; a ManualResetEvent stays signaled once Set, so later waits on the
        /// same action return at once.
        /// </summary>
        protected ManualResetEvent resetEvent { get; private set; }

        internal TransportAction Action { get; private set; }
        internal IActionInitiator Initiator { get; private set; }

        internal ActionServiceData ServiceData { get; set; }

        /// <summary>
        /// The three constructors differ only in ServiceData: null, a new ActionServiceData built
        /// from echo, or the given object.
        /// </summary>
        internal SDKAction(IActionInitiator initiator, TransportAction action)
        {
            resetEvent = new ManualResetEvent(false);
            Action = action;
            ServiceData = null;
            Initiator = initiator;
        }

        internal SDKAction(IActionInitiator initiator, TransportAction action, string echo)
        {
            resetEvent = new ManualResetEvent(false);
            Action = action;
            ServiceData = new ActionServiceData(echo);
            Initiator = initiator;
        }

        internal SDKAction(IActionInitiator initiator, TransportAction action, ActionServiceData serviceData)
        {
            resetEvent = new ManualResetEvent(false);
            Action = action;
            ServiceData = serviceData;
            Initiator = initiator;
        }

        internal abstract bool DoAction(int userId, out object userData);

        protected virtual bool setEventOnProcessing { get { return false; } }
        protected virtual bool setEventOnError { get { return false; } }

        #region Callback callback

        // remote config callback
        protected virtual void onCallbackData(IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
        }

        /// <summary>
        /// Called by the SDK during remote config sessions; DATA payloads go to onCallbackData, and
        /// a type of 0 carries a status in the first four bytes of lpBuffer.
        /// </summary>
        protected virtual void callback(NetSDKCallbackTypesEnum dwType, IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            if (dwType == NetSDKCallbackTypesEnum.DATA)
            {
                Trace.WriteLine(string.Format("Src: {0}. {1} . Callback DATA.", Initiator.GetObjDescription(), Action));
                onCallbackData(lpBuffer, dwBufLen, pUserData);
            }
            else if ((uint)dwType == 0)
            {
                CallbackStatus status = (CallbackStatus)(uint)Marshal.ReadInt32(lpBuffer);

                if (status == CallbackStatus.SUCCESS)
                {
                    Trace.WriteLine(string.Format("Src: {0}. {1} . Callback SUCCESS.", Initiator.GetObjDescription(), Action));
                    resetEvent.Set();
                }
                else if (status == CallbackStatus.PROCESSING)
                {
                    Trace.WriteLine(string.Format("Src: {0}. {1} . Callback PROCESSING.", Initiator.GetObjDescription(), Action));
                    if (setEventOnProcessing)
                        resetEvent.Set();
                }
                else
                {
                    // A buffer no longer than the four status bytes has no error code after it.
                    if (dwBufLen <= Marshal.SizeOf(typeof(uint)))
                    {
                        Trace.WriteLine(string.Format("Src: {0}. {1}. CB_{2}. No error specified!", Initiator.GetObjDescription(), Action, status));
                    }
                    else
                    {
                        // Up to ten bytes from the start of the buffer are dumped in hex: an
                        // 8-byte buffer gives 8 - 4 = 4 bytes, while a 20-byte one is capped at
                        // 10. The subtraction cannot underflow because dwBufLen exceeds 4 here.
                        byte[] errorSensetiveBytes = new byte[Math.Min(10, dwBufLen - Marshal.SizeOf(typeof(uint)))];
                        Marshal.Copy(lpBuffer, errorSensetiveBytes, 0, errorSensetiveBytes.Length);

                        // The error code is the second 32-bit value, right after the status.
                        ErrorsEnum error = (ErrorsEnum)(uint)Marshal.ReadInt32(lpBuffer, Marshal.SizeOf(typeof(uint)));
                        Trace.WriteLine(string.Format("Src: {0}. {1}. CB '{2}': EE {3}, data ({4}): {5}.", Initiator.GetObjDescription(), Action, status, error, dwBufLen, string.Join(" ", errorSensetiveBytes.Select(b => b.ToString("X2")))));
                    }

                    // Any other status, and FAILED unless setEventOnError is true, is only logged
                    // and leaves a waiter blocked.
                    if (status == CallbackStatus.FAILED && setEventOnError)
                        resetEvent.Set();
                }
            }
            else if (dwType == NetSDKCallbackTypesEnum.PROGRESS)
            {
                Trace.WriteLine(string.Format("Src: {0}. {1} . Callback PROGRESS.", Initiator.GetObjDescription(), Action));
            }
        }

        #endregion

        #region IDisposable

        public virtual void Dispose()
        {
        }

        #endregion
    }
}
