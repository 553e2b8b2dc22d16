// Stands in for the door terminals' native SDK HCNetSDK.dll: the managed class DalvaTo with the
// members of the part's P/Invoke class (048's DalvaTo.NativeMethods.cs, left out), answering from the
// in-memory terminals of Terminals.cs.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalvaTo
{
    internal static class DalvaTo
    {
        /// <summary>Configuration commands the actions pass by name.</summary>
        internal enum NET_SDK_CONFIG_NUMS : uint
        {
            NET_DVR_GET_TIMECFG = SDKConsts.NET_DVR_GET_TIMECFG,
            NET_DVR_SET_TIMECFG = SDKConsts.NET_DVR_SET_TIMECFG,
            NET_DVR_GET_CARD_CFG_V50 = SDKConsts.NET_DVR_GET_CARD_CFG_V50,
            NET_DVR_SET_CARD_CFG_V50 = SDKConsts.NET_DVR_SET_CARD_CFG_V50,
            NET_DVR_SET_WEEK_PLAN_CFG = SDKConsts.NET_DVR_SET_CARD_RIGHT_WEEK_PLAN_V50,
        }

        /// <summary>
        /// Keep the delegate instance referenced for as long as it is registered; if the GC
        /// collects it, the native side calls into freed memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int MSGCallBack_V31(SDKAlarmsEnum lCommand, IntPtr pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fRemoteConfigCallback(NetSDKCallbackTypesEnum dwType, IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData);

        /// <summary>
        /// Declares the ref device-info layout this callback would receive; it is not passed to any
        /// function declared here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fLoginResultCallBack(int lUserID, uint dwResult, ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo, IntPtr pUser);
        internal static Int32 NET_DVR_SetDVRMessageCallBack_V30(MSGCallBack_V31 fMessageCallBack, IntPtr pUser) { Terminals.MessageCallback = fMessageCallBack; return 1; }
        internal static Int32 NET_DVR_SetupAlarmChan_V41(int lUserID, ref NET_DVR_SETUPALARM_PARAM lpSetupParam) { return Terminals.SetupAlarm(lUserID); }
        internal static Int32 NET_DVR_SetupAlarmChan_V50(int iUserID, ref NET_DVR_SETUPALARM_PARAM_V50 lpSetupParam, IntPtr pSub, uint dwSubSize) { return Terminals.SetupAlarm(iUserID); }
        internal static Int32 NET_DVR_CloseAlarmChan_V30(int lAlarmHandle) { return Terminals.CloseAlarm(lAlarmHandle); }
        internal static ErrorsEnum NET_DVR_GetLastError() { return Terminals.LastError; }

        /// <summary>
        /// Must succeed before any other SDK call; pair it with a single NET_DVR_Cleanup at
        /// shutdown.
        /// </summary>
        internal static int NET_DVR_Init() { return Terminals.Init(); }
        internal static uint NET_DVR_GetSDKVersion() { return Terminals.SdkVersion; }
        internal static uint NET_DVR_SetLogToFile(uint nLogLevel, IntPtr strLogDir, uint bAutoDel) { return 1; }
        internal static uint NET_DVR_SetRecvTimeOut(uint nRecvTimeOut) { return 1; }
        internal static uint NET_DVR_GetSDKBuildVersion() { return Terminals.SdkBuildVersion; }
        internal static int NET_DVR_Cleanup() { return 1; }
        internal static int NET_DVR_SetDVRMessage(uint nMessage, IntPtr hWnd) { return 1; }

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void fExceptionCallBack(uint dwType, Int32 lUserID, Int32 lHandle, IntPtr pUser);
        internal static int NET_DVR_SetExceptionCallBack_V30(uint nMessage, IntPtr hWnd, fExceptionCallBack cbExceptionCallBack, IntPtr pUser) { return 1; }

        /// <summary>
        /// These defaults apply only to C# callers; the native side always receives explicit
        /// values.
        /// </summary>
        internal static int NET_DVR_SetConnectTime(uint dwWaitTime = 3000, uint dwTryTimes = 3) { return 1; }
        internal static int NET_DVR_SetReconnect(uint dwInterval = 30000, int bEnableRecon = 1) { return 1; }


        /// <summary>
        /// Returns a search handle, or a negative value on failure; call NET_DVR_FindNextLog_V30
        /// until it stops reporting records, then always close with NET_DVR_FindLogClose_V30.
        /// </summary>
        internal static Int32 NET_DVR_FindDVRLog_V30(int lUserID, SDKRLogTypesEnum lSelectMode, SDKLogMajorTypesEnum dwMajorType, uint dwMinorType, ref NET_DVR_TIME lpStartTime, ref NET_DVR_TIME lpStopTime, int bOnlySmart = 0) { return Terminals.Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA) - 1; }
        internal static Int32 NET_DVR_FindNextLog_V30(Int32 lLogHandle, ref NET_DVR_LOG_V30 lpLogData) { lpLogData = default(NET_DVR_LOG_V30); return Terminals.Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA); }
        internal static Int32 NET_DVR_FindLogClose_V30(Int32 lLogHandle) { return 1; }
        internal static int NET_DVR_SetAlarmDeviceUser(int lUserID, int lUserIndex, ref NET_DVR_ALARM_DEVICE_USER lpDeviceUser) { return Terminals.Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA); }
        internal static int NET_DVR_GetAlarmDeviceUser(int lUserID, int lUserIndex, out NET_DVR_ALARM_DEVICE_USER lpDeviceUser) { lpDeviceUser = default(NET_DVR_ALARM_DEVICE_USER); return Terminals.Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA); }


        /// <summary>
        /// The output buffer must be large enough for the requested ability type; a buffer too
        /// small makes the call fail, which NET_DVR_GetLastError reports.
        /// </summary>
        internal static int NET_DVR_GetDeviceAbility(int lUserID, uint dwAbilityType, IntPtr pInBuf, uint dwInLength, IntPtr pOutBuf, uint dwOutLength) { return Terminals.GetAbility(lUserID, dwAbilityType, pOutBuf, dwOutLength); }
        internal static int NET_DVR_SetAlarmHostOut(int lUserID, int lAlarmOutPort, OutputControlState lAlarmOutStatic) { return Terminals.SetOutput(lUserID, lAlarmOutPort, lAlarmOutStatic); }
        internal static int NET_DVR_AlarmHostSetupAlarmChan(int lUserID, ref NET_DVR_ALARMIN_SETUP lpInter) { return Terminals.ArmInputs(lUserID, ref lpInter, true); }
        internal static int NET_DVR_AlarmHostCloseAlarmChan(int lUserID, ref NET_DVR_ALARMIN_SETUP lpInter) { return Terminals.ArmInputs(lUserID, ref lpInter, false); }
        internal static int NET_DVR_GetDeviceConfig(int lUserID, uint dwCommand, uint dwCount, IntPtr lpInBuffer, uint dwInBufferSize, IntPtr lpStatusList, IntPtr lpOutBuffer, uint dwOutBufferSize) { return Terminals.Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA); }
        internal static int NET_DVR_SetDeviceConfig(int lUserID, uint dwCommand, uint dwCount, IntPtr lpInBuffer, uint dwInBufferSize, IntPtr lpStatusList, IntPtr lpInParamBuffer, uint dwInParamBufferSize) { return Terminals.SetDeviceConfig(lUserID, dwCommand, lpInBuffer, lpInParamBuffer); }

        /// <summary>
        /// Returns bool with the default 4-byte BOOL marshalling, matching the native int result.
        /// </summary>
        internal static bool NET_DVR_GetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned) { return Terminals.GetConfig(lUserID, dwCommand, lChannel, lpOutBuffer, dwOutBufferSize, ref lpBytesReturned); }
        internal static bool NET_DVR_SetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpInBuffer, uint dwInBufferSize) { return Terminals.SetConfig(lUserID, dwCommand, lChannel, lpInBuffer, dwInBufferSize); }
        internal static bool NET_DVR_STDXMLConfig(int lUserID, ref NET_DVR_XML_CONFIG_INPUT lpInputParam, ref NET_DVR_XML_CONFIG_OUTPUT lpOutputParam) { return Terminals.Isapi(lUserID, ref lpInputParam, ref lpOutputParam); }
        internal static Int32 NET_DVR_ControlGateway(int lUserID, SDKGatewayNumberEnum lGatewayIndex, SDKGatewayCtrlCmdEnum dwStaic) { return Terminals.ControlGateway(lUserID, lGatewayIndex, dwStaic); }
        internal static int NET_DVR_Login_V40(ref NET_DVR_USER_LOGIN_INFO pLoginInfo, ref NET_DVR_DEVICEINFO_V40 lpDeviceInfo) { return Terminals.Login(ref pLoginInfo, ref lpDeviceInfo); }

        /// <summary>
        /// The callback is retained natively until StopRemoteConfig, so the managed delegate must
        /// be kept alive until then.
        /// </summary>
        internal static int NET_DVR_StartRemoteConfig(int lUserID, uint dwCommand, IntPtr lpInBuffer, uint dwInBufferLen, fRemoteConfigCallback cbStateCallback, IntPtr pUserData) { return Terminals.StartRemoteConfig(lUserID, dwCommand, lpInBuffer, dwInBufferLen, cbStateCallback, pUserData); }
        internal static int NET_DVR_SendRemoteConfig(int lHandle, LongCfgSendDataTypesEnum dwDataType, IntPtr pSendBuf, uint dwBufSize) { return Terminals.SendRemoteConfig(lHandle, dwDataType, pSendBuf, dwBufSize); }
        internal static int NET_DVR_StopRemoteConfig(int lHandle) { return Terminals.StopRemoteConfig(lHandle); }
        internal static int NET_DVR_RemoteControl(int lUserID, uint dwCommand, IntPtr lpInBuffer, uint dwInBufferSize) { return Terminals.RemoteControl(lUserID, dwCommand, lpInBuffer, dwInBufferSize); }

    }
}
