/*
 * Wraps a native access-control SDK through BS2NetNativeMethods, with one static native context
 * shared by every instance. Initialize allocates and initializes that context and registers four
 * static device callbacks; UnInitialize releases it. Native device callbacks enter through the
 * private static on methods, which forward the device id to the matching static .NET event. Log
 * callbacks enter through the instance methods onLogReceived and onLogReceivedEx, which first turn
 * the raw BS2Event into a BS2NetEvent. The static helpers, except WriteQRCode, throw
 * InvalidOperationException until Initialize has run, and instance methods pass the shared context
 * with the instance's m_deviceId and cast the native status to BS2NetError.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

namespace BS2Net
{
    public class BS2NetConnection : IDisposable
    {
        public static event DeviceEventDelegate DeviceFound;
        protected static void raise_DeviceFound(uint deviceId)
        {
            // The event is copied into a local before the null test, so a handler removed on
            // another thread between the test and the call cannot cause a null dereference. The
            // same pattern repeats in every raise_ and on method in this class.
            DeviceEventDelegate deviceEventDelegate = DeviceFound;
            if (deviceEventDelegate != null)
            {
                deviceEventDelegate(deviceId);
            }
        }
        public static event DeviceEventDelegate DeviceAccepted;
        protected static void raise_DeviceAccepted(uint deviceId)
        {
            DeviceEventDelegate deviceEventDelegate = DeviceAccepted;
            if (deviceEventDelegate != null)
            {
                deviceEventDelegate(deviceId);
            }
        }
        public static event DeviceEventDelegate DeviceConnected;
        protected static void raise_DeviceConnected(uint deviceId)
        {
            DeviceEventDelegate deviceEventDelegate = DeviceConnected;
            if (deviceEventDelegate != null)
            {
                deviceEventDelegate(deviceId);
            }
        }
        public static event DeviceEventDelegate DeviceDiconnected;
        protected static void raise_DeviceDiconnected(uint deviceId)
        {
            DeviceEventDelegate deviceEventDelegate = DeviceDiconnected;
            if (deviceEventDelegate != null)
            {
                deviceEventDelegate(deviceId);
            }
        }
        /// <summary>
        /// Unlike the device events, LogReceived is per instance, so only the subscribers of the
        /// instance whose onLogReceived runs are notified. LogReceivedEx is static and reaches
        /// every subscriber.
        /// </summary>
        public event LogReceivedDelegate LogReceived;
        protected void raise_LogReceived(BS2NetEvent eventLog)
        {
            LogReceivedDelegate logReceivedDelegate = LogReceived;
            if (logReceivedDelegate != null)
            {
                logReceivedDelegate(eventLog);
            }
        }
        public static event LogReceivedExDelegate LogReceivedEx;
        protected static void raise_LogReceivedEx(BS2NetEvent eventLog, uint temperature)
        {
            LogReceivedExDelegate logReceivedExDelegate = LogReceivedEx;
            if (logReceivedExDelegate != null)
            {
                logReceivedExDelegate(eventLog, temperature);
            }
        }

        /// <summary>
        /// Size of the stack buffer MakePinCode hands to the native hash call, and the most bytes
        /// it copies out of it.
        /// </summary>
        public const int PIN_HASH_SIZE = 32;

        private bool m_disposed = false;
        /// <summary>
        /// Instance delegates for native log callbacks. The GCHandles below keep them from being
        /// collected while the handles are allocated.
        /// </summary>
        private OnLogReceivedDelegate m_logReceived;
        private OnLogReceivedExDelegate m_logReceivedEx;
        private GCHandle m_logReceivedHandle;
        private GCHandle m_logReceivedExHandle;

        /// <summary>
        /// Native SDK context shared by all instances and static methods. Null means not
        /// initialized, and only Initialize and UnInitialize write it.
        /// </summary>
        private unsafe static void* m_context;
        private uint m_deviceId;

        /// <summary>
        /// These static fields keep the delegates reachable for the life of the class, because
        /// Initialize hands them to native code that may call them at any later time.
        /// </summary>
        private static OnDeviceEventDelegate m_deviceFound = onDeviceFound;
        private static OnDeviceEventDelegate m_deviceAccepted = onDeviceAccepted;
        private static OnDeviceEventDelegate m_deviceConnected = onDeviceConnected;
        private static OnDeviceEventDelegate m_deviceDisconnected = onDeviceDisconnected;

        // Static Functions
        public static unsafe BS2NetError Initialize()
        {
            // Once a context exists, repeat calls return Success without re-registering the
            // listeners.
            if (m_context != null)
            {
                return BS2NetError.Success;
            }

            m_context = BS2NetNativeMethods.BS2_AllocateContext();

            if (m_context == null)
            {
                return BS2NetError.ErrorNullPointer;
            }

            // The steps run in order: the context must exist before BS2_Initialize, and listeners
            // are registered only on a successfully initialized context. A BS2_Initialize error
            // returns before registration, while m_context still holds the allocated context.
            BS2NetError result = (BS2NetError)BS2NetNativeMethods.BS2_Initialize(m_context);
            if (result != BS2NetError.Success)
            {
                return result;
            }

            return (BS2NetError)BS2NetNativeMethods.BS2_SetDeviceEventListener(m_context, m_deviceFound, m_deviceAccepted, m_deviceConnected, m_deviceDisconnected);
        }
        public static unsafe void UnInitialize()
        {
            BS2NetNativeMethods.BS2_ReleaseContext(m_context);
            // Clearing the pointer makes a later Initialize allocate a fresh context.
            m_context = null;
        }
        public static unsafe BS2NetError SetDebugFileLog(DebugLevel level, DebugModule module, string logPath)
        {
            if (m_context == null)
            {
                throw new System.InvalidOperationException("Not initialized");
            }

            if (logPath == null)
            {
                throw new ArgumentNullException("logPath");
            }

            // The limit counts UTF-16 characters: a 255-character path passes and a 256-character
            // path throws before any unmanaged memory is allocated.
            if (logPath.Length > 255)
            {
                throw new ArgumentOutOfRangeException("logPath");
            }

            BS2NetError result = 0;
            // The path is copied into unmanaged memory as a null-terminated ANSI string, and the
            // finally block frees it even if the native call throws.
            IntPtr pLogPath = Marshal.StringToHGlobalAnsi(logPath);
            try
            {
                result = (BS2NetError)BS2NetNativeMethods.BS2_SetDebugFileLog((uint)level, (uint)module, (sbyte*)pLogPath.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(pLogPath);
            }

            return result;
        }
        public static unsafe BS2NetError SetKeepAliveTimeout(int value)
        {
            if (m_context == null)
            {
                throw new System.InvalidOperationException("Not initialized");
            }

            // Zero passes unchanged; only negative values are rejected.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            return (BS2NetError)BS2NetNativeMethods.BS2_SetKeepAliveTimeout(m_context, value);
        }

        /// <summary>
        /// Hashes a PIN into the PIN_HASH_SIZE bytes a user record carries.
        /// </summary>
        public static unsafe BS2NetError MakePinCode(string pin, BS2NetValueArray<byte> pinHash)
        {
            if (m_context == null)
            {
                throw new System.InvalidOperationException("Not initialized");
            }

            if (pin == null)
            {
                throw new ArgumentNullException("pin");
            }

            if (pinHash == null)
            {
                throw new ArgumentNullException("pinHash");
            }

            // The buffer lives on this call's stack, so it needs no freeing; the result is copied
            // out below.
            byte* hash = stackalloc byte[PIN_HASH_SIZE];
            BS2NetError result = 0;
            IntPtr pPin = Marshal.StringToHGlobalAnsi(pin);
            try
            {
                result = (BS2NetError)BS2NetNativeMethods.BS2_MakePinCode(m_context, (sbyte*)pPin.ToPointer(), hash);
            }
            finally
            {
                Marshal.FreeHGlobal(pPin);
            }

            // On failure pinHash is left untouched. The copy stops at the smaller of PIN_HASH_SIZE
            // and pinHash.Count: with Count 16 only the first 16 hash bytes are written, and with
            // Count 40 entries 32 to 39 keep their old values.
            if (result == BS2NetError.Success)
            {
                for (int i = 0; i < PIN_HASH_SIZE && i < pinHash.Count; ++i)
                {
                    pinHash[i] = hash[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Turns a QR code's text into the card a terminal matches it with; card is null unless
        /// the result is Success.
        /// </summary>
        public static unsafe BS2NetError WriteQRCode(string qrText, out BS2NetCSNCard card)
        {
            // Assigned first so the out parameter is null on every exit, including the exception
            // path and non-Success results.
            card = null;
            if (qrText == null)
            {
                throw new ArgumentNullException("qrText");
            }

            // The native card is a stack local, so its address can be passed directly without
            // pinning.
            BS2CSNCard native = new BS2CSNCard();
            BS2NetError result = 0;
            IntPtr pText = Marshal.StringToHGlobalAnsi(qrText);
            try
            {
                result = (BS2NetError)BS2NetNativeMethods.BS2_WriteQRCode((sbyte*)pText.ToPointer(), &native);
            }
            finally
            {
                Marshal.FreeHGlobal(pText);
            }

            if (result == BS2NetError.Success)
            {
                card = new BS2NetCSNCard();
                card.Type = (BS2NetCardType)native.type;
                card.Size = native.size;
                // Copies as many bytes as card.Data holds, reading native.data by the same index.
                // Type is a cast of the native type code, and Size is taken as reported.
                for (int i = 0; i < card.Data.Count; ++i)
                {
                    card.Data[i] = native.data[i];
                }
            }

            return result;
        }

        // Constructor
        public BS2NetConnection()
        {
            // Each delegate targets this instance, so the normal GCHandles allocated here keep
            // both the delegates and the instance itself alive until Dispose2 frees them.
            m_logReceived = onLogReceived;
            m_logReceivedEx = onLogReceivedEx;

            m_logReceivedHandle = GCHandle.Alloc(m_logReceived);
            m_logReceivedExHandle = GCHandle.Alloc(m_logReceivedEx);
        }

        private void Dispose2()
        {
            // m_disposed makes the body run once. IsAllocated guards each Free, because freeing an
            // unallocated GCHandle throws.
            if (!m_disposed)
            {
                m_disposed = true;

                if (m_logReceivedHandle.IsAllocated)
                {
                    m_logReceivedHandle.Free();
                }

                if (m_logReceivedExHandle.IsAllocated)
                {
                    m_logReceivedExHandle.Free();
                }
            }
        }

        // Physical Access - Device 
        public unsafe BS2NetError DisconnectDevice()
        {
            // The instance commands below all take this shape: the shared context plus m_deviceId,
            // with the native status cast to BS2NetError. Unlike the static helpers, they throw
            // nothing themselves.
            return (BS2NetError)BS2NetNativeMethods.BS2_DisconnectDevice(m_context, m_deviceId);
        }

        public unsafe BS2NetError SetDeviceTime(DateTime dateTime)
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_SetDeviceTime(m_context, m_deviceId, BS2NetUtils.DateTimeToBS2TimeStamp(dateTime));
        }

        // Physical Access - Log
        public unsafe BS2NetError ClearLog()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_ClearLog(m_context, m_deviceId);
        }

        public unsafe BS2NetError StopMonitoringLog()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_StopMonitoringLog(m_context, m_deviceId);
        }

        // Batch Command
        public unsafe BS2NetError RemoveAllHolidayGroup()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllHolidayGroup(m_context, m_deviceId);
        }

        public unsafe BS2NetError RemoveAllAccessSchedule()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllAccessSchedule(m_context, m_deviceId);
        }

        public unsafe BS2NetError RemoveAllAccessLevel()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllAccessLevel(m_context, m_deviceId);
        }

        public unsafe BS2NetError RemoveAllAccessGroup()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllAccessGroup(m_context, m_deviceId);
        }

        public unsafe BS2NetError RemoveAllAuthOperatorLevelEx()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllAuthOperatorLevelEx(m_context, m_deviceId);
        }

        public unsafe BS2NetError RemoveAllScheduledLockUnlockZone()
        {
            return (BS2NetError)BS2NetNativeMethods.BS2_RemoveAllScheduledLockUnlockZone(m_context, m_deviceId);
        }

        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
        }

        /// <summary>
        /// Native device callbacks arrive here through the static delegates registered in
        /// Initialize. Each on method forwards the id to its static event, and onDeviceDisconnected
        /// raises DeviceDiconnected.
        /// </summary>
        private static void onDeviceFound(uint deviceId)
        {
            DeviceEventDelegate handler = DeviceFound;
            if (handler != null)
            {
                handler(deviceId);
            }
        }

        private static void onDeviceAccepted(uint deviceId)
        {
            DeviceEventDelegate handler = DeviceAccepted;
            if (handler != null)
            {
                handler(deviceId);
            }
        }

        private static void onDeviceConnected(uint deviceId)
        {
            DeviceEventDelegate handler = DeviceConnected;
            if (handler != null)
            {
                handler(deviceId);
            }
        }

        private static void onDeviceDisconnected(uint deviceId)
        {
            DeviceEventDelegate handler = DeviceDiconnected;
            if (handler != null)
            {
                handler(deviceId);
            }
        }

        private unsafe void onLogReceived(uint deviceId, IntPtr pEvent)
        {
            // A null event pointer is dropped, so subscribers never receive an empty event.
            if (pEvent == IntPtr.Zero)
            {
                return;
            }

            BS2Event* pBS2Event = ((BS2Event*)pEvent.ToPointer());

            BS2NetEvent eventManaged = new BS2NetEvent();
            // FromBS2Event fills a fresh BS2NetEvent from the native record. Handlers receive only
            // that object, not the device id.
            BS2NetEvent.FromBS2Event(pBS2Event, eventManaged);

            LogReceivedDelegate handler = LogReceived;
            if (handler != null)
            {
                handler(eventManaged);
            }
        }

        /// <summary>
        /// Follows the same path as onLogReceived, but raises the static LogReceivedEx and passes
        /// the temperature through unchanged.
        /// </summary>
        private unsafe void onLogReceivedEx(uint deviceId, IntPtr pEvent, UInt32 temperature)
        {
            if (pEvent == IntPtr.Zero)
            {
                return;
            }

            BS2Event* pBS2Event = ((BS2Event*)pEvent.ToPointer());

            BS2NetEvent eventManaged = new BS2NetEvent();
            BS2NetEvent.FromBS2Event(pBS2Event, eventManaged);

            LogReceivedExDelegate handler = LogReceivedEx;
            if (handler != null)
            {
                handler(eventManaged, temperature);
            }
        }
        #region IDisposable Members

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing false nothing is released, so the GCHandles are freed only through an
            // explicit Dispose call.
            if (disposing)
            {
                Dispose2();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
