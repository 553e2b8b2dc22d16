/*
 * Declares the entry points into HCNetSDK.dll and the stdcall delegate types that native code
 * calls back through, all in one static class with no state of its own. Plain C# structs pass by
 * ref where the native side expects a fixed layout. Variable-size data travels as an IntPtr plus a
 * byte count, and the caller must allocate that memory and keep the count consistent with it.
 * NET_DVR_Login_V40 returns an int, and most other calls take an int user ID first. Calls that
 * open a session (alarm channels, log searches, remote configuration) have matching Next, Send,
 * Stop or Close calls that take an int handle instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalvaTo
{
    /// <summary>
    /// Every call goes straight to native code. Its result comes back as the declared int, uint,
    /// bool or enum with no checking, so each caller must test that value itself.
    /// </summary>
    internal static class DalvaTo
    {
        /// <summary>
        /// Alarm message callback, registered through NET_DVR_SetDVRMessageCallBack_V30. pAlarmer
        /// and pAlarmInfo are raw pointers, and a handler reads structs such as NET_DVR_ALARMER out
        /// of them with Marshal.PtrToStructure. dwBufLen gives the byte count to trust behind
        /// pAlarmInfo.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int MSGCallBack_V31(SDKAlarmsEnum lCommand, IntPtr pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser);

        /// <summary>
        /// Status callback for NET_DVR_StartRemoteConfig. dwType is typed as
        /// NetSDKCallbackTypesEnum, and dwBufLen bounds how many bytes of lpBuffer may be read.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fRemoteConfigCallback(NetSDKCallbackTypesEnum dwType, IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData);

        /// <summary>
        /// The device info arrives by reference as a NET_DVR_DEVICEINFO_V30, so that struct's
        /// managed layout must match the bytes native code writes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fLoginResultCallBack(int lUserID, uint dwResult, ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo, IntPtr pUser);

        /// <summary>
        /// The marshaler keeps a delegate alive only for the duration of the call that passes it.
        /// The MSGCallBack_V31 instance given here must therefore stay referenced from a managed
        /// field for as long as native code may invoke it, or the garbage collector can reclaim it.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetDVRMessageCallBack_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_SetDVRMessageCallBack_V30(MSGCallBack_V31 fMessageCallBack, IntPtr pUser);

        /// <summary>
        /// NET_DVR_CloseAlarmChan_V30 takes lAlarmHandle, not the user ID passed here, so the
        /// returned Int32 must be kept for the close.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetupAlarmChan_V41", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_SetupAlarmChan_V41(int lUserID, ref NET_DVR_SETUPALARM_PARAM lpSetupParam);

        /// <summary>
        /// Unlike V41, this variant takes an extra raw buffer pointer and its size after the setup
        /// struct.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetupAlarmChan_V50", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_SetupAlarmChan_V50(int iUserID, ref NET_DVR_SETUPALARM_PARAM_V50 lpSetupParam, IntPtr pSub, uint dwSubSize);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_CloseAlarmChan_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_CloseAlarmChan_V30(int lAlarmHandle);

        /// <summary>
        /// The native return value is cast directly to ErrorsEnum. A code the enum does not name
        /// still arrives, but as a bare number.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetLastError", CallingConvention = CallingConvention.StdCall)]
        internal static extern ErrorsEnum NET_DVR_GetLastError();

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_Init", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_Init();

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetSDKVersion", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint NET_DVR_GetSDKVersion();

        /// <summary>
        /// strLogDir is an IntPtr, so no string marshaling happens. The caller must pass a pointer
        /// to native character memory it allocated, for example with Marshal.StringToHGlobalAnsi,
        /// and free that memory itself.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetLogToFile", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint NET_DVR_SetLogToFile(uint nLogLevel, IntPtr strLogDir, uint bAutoDel);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetRecvTimeOut", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint NET_DVR_SetRecvTimeOut(uint nRecvTimeOut);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetSDKBuildVersion", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint NET_DVR_GetSDKBuildVersion();

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_Cleanup", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_Cleanup();

        /// <summary>
        /// Takes a message number and a window handle as raw values. From Windows Forms,
        /// Control.Handle supplies such an IntPtr.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetDVRMessage", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetDVRMessage(uint nMessage, IntPtr hWnd);

        /// <summary>
        /// Exception callback. It needs the same lifetime care as MSGCallBack_V31: keep the
        /// delegate referenced while it is registered.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fExceptionCallBack(uint dwType, Int32 lUserID, Int32 lHandle, IntPtr pUser);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetExceptionCallBack_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetExceptionCallBack_V30(uint nMessage, IntPtr hWnd, fExceptionCallBack cbExceptionCallBack, IntPtr pUser);

        /// <summary>
        /// Default values apply on the C# side only. Calling NET_DVR_SetConnectTime() with no
        /// arguments passes 3000 and 3.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetConnectTime", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetConnectTime(uint dwWaitTime = 3000, uint dwTryTimes = 3);

        /// <summary>
        /// Calling NET_DVR_SetReconnect() with no arguments passes 30000 and 1.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetReconnect", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetReconnect(uint dwInterval = 30000, int bEnableRecon = 1);


        /// <summary>
        /// Opens a log search between two NET_DVR_TIME values. The returned Int32 is what
        /// NET_DVR_FindNextLog_V30 and NET_DVR_FindLogClose_V30 take as lLogHandle. bOnlySmart
        /// defaults to 0.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_FindDVRLog_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_FindDVRLog_V30(int lUserID, SDKRLogTypesEnum lSelectMode, SDKLogMajorTypesEnum dwMajorType, uint dwMinorType, ref NET_DVR_TIME lpStartTime, ref NET_DVR_TIME lpStopTime, int bOnlySmart = 0);

        /// <summary>
        /// Fills lpLogData in place on each call. A caller that reuses one struct must copy out
        /// what it needs before the next call overwrites it.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_FindNextLog_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_FindNextLog_V30(Int32 lLogHandle, ref NET_DVR_LOG_V30 lpLogData);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_FindLogClose_V30", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_FindLogClose_V30(Int32 lLogHandle);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetAlarmDeviceUser", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetAlarmDeviceUser(int lUserID, int lUserIndex, ref NET_DVR_ALARM_DEVICE_USER lpDeviceUser);

        /// <summary>
        /// Uses out where the setter uses ref, so the struct needs no initialization and is filled
        /// on return. lUserIndex selects the entry.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetAlarmDeviceUser", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_GetAlarmDeviceUser(int lUserID, int lUserIndex, out NET_DVR_ALARM_DEVICE_USER lpDeviceUser);


        /// <summary>
        /// Both buffers are caller-owned unmanaged memory. dwInLength and dwOutLength must match
        /// what was actually allocated.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetDeviceAbility", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_GetDeviceAbility(int lUserID, uint dwAbilityType, IntPtr pInBuf, uint dwInLength, IntPtr pOutBuf, uint dwOutLength);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetAlarmHostOut", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetAlarmHostOut(int lUserID, int lAlarmOutPort, OutputControlState lAlarmOutStatic);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_AlarmHostSetupAlarmChan", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_AlarmHostSetupAlarmChan(int lUserID, ref NET_DVR_ALARMIN_SETUP lpInter);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_AlarmHostCloseAlarmChan", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_AlarmHostCloseAlarmChan(int lUserID, ref NET_DVR_ALARMIN_SETUP lpInter);

        /// <summary>
        /// Batch form: dwCount says how many entries the input, status and output buffers hold. All
        /// three pointers refer to memory the caller allocates and frees.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetDeviceConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_GetDeviceConfig(int lUserID, uint dwCommand, uint dwCount, IntPtr lpInBuffer, uint dwInBufferSize, IntPtr lpStatusList, IntPtr lpOutBuffer, uint dwOutBufferSize);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetDeviceConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SetDeviceConfig(int lUserID, uint dwCommand, uint dwCount, IntPtr lpInBuffer, uint dwInBufferSize, IntPtr lpStatusList, IntPtr lpInParamBuffer, uint dwInParamBufferSize);

        /// <summary>
        /// Returns bool where most calls here return int, and the marshaler maps it from a
        /// four-byte native BOOL. lpBytesReturned is passed by ref so native code can write a count
        /// back.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_GetDVRConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool NET_DVR_GetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SetDVRConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool NET_DVR_SetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpInBuffer, uint dwInBufferSize);

        /// <summary>
        /// Both structs pass by ref and carry their own buffer pointers. The caller allocates the
        /// URL, input and output memory and records each size in the struct before calling.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_STDXMLConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool NET_DVR_STDXMLConfig(int lUserID, ref NET_DVR_XML_CONFIG_INPUT lpInputParam, ref NET_DVR_XML_CONFIG_OUTPUT lpOutputParam);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_ControlGateway", CallingConvention = CallingConvention.StdCall)]
        internal static extern Int32 NET_DVR_ControlGateway(int lUserID, SDKGatewayNumberEnum lGatewayIndex, SDKGatewayCtrlCmdEnum dwStaic);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_Login_V40", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_Login_V40(ref NET_DVR_USER_LOGIN_INFO pLoginInfo, ref NET_DVR_DEVICEINFO_V40 lpDeviceInfo);

        /// <summary>
        /// Starts a long-running configuration exchange; NET_DVR_SendRemoteConfig and
        /// NET_DVR_StopRemoteConfig take an int lHandle. cbStateCallback must stay referenced until
        /// the session is stopped, because native code may call it at any point before then.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_StartRemoteConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_StartRemoteConfig(int lUserID, uint dwCommand, IntPtr lpInBuffer, uint dwInBufferLen, fRemoteConfigCallback cbStateCallback, IntPtr pUserData);

        /// <summary>
        /// dwDataType chooses the payload kind from LongCfgSendDataTypesEnum, and dwBufSize gives
        /// the byte count at pSendBuf.
        /// </summary>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_SendRemoteConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_SendRemoteConfig(int lHandle, LongCfgSendDataTypesEnum dwDataType, IntPtr pSendBuf, uint dwBufSize);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_StopRemoteConfig", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_StopRemoteConfig(int lHandle);

        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_RemoteControl", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NET_DVR_RemoteControl(int lUserID, uint dwCommand, IntPtr lpInBuffer, uint dwInBufferSize);

    }
}
