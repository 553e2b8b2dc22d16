/*
 * COM event plumbing for a device library. Each sink helper implements a COM event interface and
 * passes every callback it receives to one stored delegate, or drops the callback when that
 * delegate is null. The event provider wraps the source object's connection point container. The
 * first subscription looks up the connection point. Each later subscription advises a new helper,
 * keeps its cookie in a shared list, and on removal unadvises it and releases the connection point
 * once the list is empty. The connection point field and the helper list are shared by both events
 * and are changed only while holding a lock on the provider.
 */
namespace IPModuleLib {
    /// <summary>
    /// Sink for the _INetFinderEvents interface. The provider creates one helper per subscription
    /// and sets only the delegate of the event being subscribed, so the other field stays null and
    /// its callbacks are skipped. FHidden keeps the class out of type-library listings.
    /// ClassInterfaceType.None means COM reaches it only through the interfaces it implements.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _INetFinderEvents_SinkHelper : _INetFinderEvents {
        
        /// <summary>
        /// Set by the provider's DeviceReport add accessor. The remove accessor finds a
        /// subscription by comparing this field with the delegate being removed.
        /// </summary>
        public _INetFinderEvents_DeviceReportEventHandler m_DeviceReportDelegate;
        
        /// <summary>
        /// Set by the ConfigResult add accessor and compared by its remove accessor. It stays null
        /// on helpers created for DeviceReport.
        /// </summary>
        public _INetFinderEvents_ConfigResultEventHandler m_ConfigResultDelegate;
        
        /// <summary>
        /// Cookie that IConnectionPoint.Advise returned for this helper. The provider hands it back
        /// to Unadvise, so it must come from the same connection point the helper was advised on.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Called from the COM side. The null check drops the callback when this helper belongs to
        /// a ConfigResult subscription. It also drops it in the short window after Advise and
        /// before the provider stores the delegate.
        /// </summary>
        public void DeviceReport(IPMDevice device) {
            if ((this.m_DeviceReportDelegate != null)) {
                this.m_DeviceReportDelegate(device);
            }
        }
        
        /// <summary>
        /// Same forwarding rule as DeviceReport. A helper created for DeviceReport has this field
        /// null and ignores ConfigResult callbacks.
        /// </summary>
        public void ConfigResult(IPMConfigResult result) {
            if ((this.m_ConfigResultDelegate != null)) {
                this.m_ConfigResultDelegate(result);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly creates helpers. A new helper has cookie 0 and
        /// no delegates until the provider fills them in after Advise.
        /// </summary>
        internal _INetFinderEvents_SinkHelper() {
            m_dwCookie = 0;
            m_DeviceReportDelegate = null;
            m_ConfigResultDelegate = null;
        }
    }
    
    internal sealed partial class _INetFinderEvents_EventProvider : _INetFinderEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Container cast from the constructor argument. It is queried only inside Init, to find
        /// the connection point.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One entry per live subscription across both events. It is null before the first add and
        /// again after the last remove, because it is created and dropped together with the
        /// connection point.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means no connection is held. Add accessors check it to decide whether to call Init,
        /// and the remove accessors set it back to null after releasing it.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the event interface whose ID is given as 16 raw bytes,
        /// and starts a new, empty helper list. It is called only under the lock from an add
        /// accessor when no connection point is held. If FindConnectionPoint throws, neither field
        /// is assigned and the exception reaches the subscriber.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            System.Guid g = new System.Guid(new byte[] {
                        36,
                        187,
                        134,
                        129,
                        28,
                        252,
                        30,
                        69,
                        191,
                        187,
                        200,
                        227,
                        208,
                        222,
                        83,
                        99});
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out pCP);
            // Stored so that later add accessors see a non-null connection point and reuse it
            // instead of calling Init again.
            m_ConnectionPoint = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP));
            // The list is created only here, so it exists exactly while a connection point is
            // held.
            m_aEventSinkHelpers = new global::System.Collections.ArrayList();
        }

        /// <summary>
        /// Each add advises a new sink helper. Subscribing the same delegate twice therefore makes
        /// two COM connections, the delegate runs twice per event, and each remove undoes one of
        /// them.
        /// </summary>
        public event _INetFinderEvents_DeviceReportEventHandler DeviceReport {
            add {
                // Locking on the provider instance serializes every add and remove of both events,
                // so the connection point, the list and the count read in remove stay consistent
                // with each other.
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _INetFinderEvents_SinkHelper _SinkHelper = new _INetFinderEvents_SinkHelper();
                    int cookie = 0;
                    // Advise runs before the delegate is stored, so a callback arriving in between
                    // reaches a helper with a null delegate and is skipped. If Advise throws, the
                    // helper is never listed, and finally still releases the lock.
                    m_ConnectionPoint.Advise(_SinkHelper, out cookie);
                    _SinkHelper.m_dwCookie = cookie;
                    _SinkHelper.m_DeviceReportDelegate = value;
                    // Listing the helper is what lets remove find its cookie later. A helper that
                    // is advised but not listed could never be unadvised.
                    m_aEventSinkHelpers.Add(_SinkHelper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Linear search for the first helper whose DeviceReport delegate equals value; for
            // delegates, Equals compares target and method. Helpers for ConfigResult never match
            // because their DeviceReport field is null. A delegate that was never added, or a null
            // list, leaves everything unchanged.
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        // helperCount is read before any removal, so a value of 1 at the check
                        // below means the list has just become empty.
                        int helperCount = m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < helperCount)) {
                            do  {
                                _INetFinderEvents_SinkHelper _SinkHelper = ((_INetFinderEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                                if (((_SinkHelper.m_DeviceReportDelegate != null) && _SinkHelper.m_DeviceReportDelegate.Equals(value))) {
                                    // The helper leaves the list before Unadvise. If Unadvise
                                    // throws, it is already gone and a later remove cannot retry
                                    // it.
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                                    // Example: subscribers A and B give helperCount 2, so removing
                                    // A keeps the connection open. Removing B then sees
                                    // helperCount 1, releases the connection point and nulls both
                                    // fields. The next add calls Init and reconnects.
                                    if ((helperCount == 1)) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    // Stopping after the first match removes one subscription per
                                    // call. It also avoids reading past the shortened list, since
                                    // helperCount is stale once RemoveAt has run.
                                    break;
                                }
                                // No match at this index moves on. When index reaches the count
                                // taken at the start, the loop ends without changes.
                                index = (index + 1);
                            }
                            while ((index < helperCount));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Mirrors DeviceReport but uses m_ConfigResultDelegate. Both events share one connection
        /// point and one helper list, so helpers of either kind count toward the release check.
        /// </summary>
        public event _INetFinderEvents_ConfigResultEventHandler ConfigResult {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    // Also triggers Init when DeviceReport has never been subscribed, or when the
                    // last subscription of either event was removed earlier.
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _INetFinderEvents_SinkHelper _SinkHelper = new _INetFinderEvents_SinkHelper();
                    int cookie = 0;
                    // Same ordering as DeviceReport: the helper is advised first, then given its
                    // cookie and delegate, then listed.
                    m_ConnectionPoint.Advise(_SinkHelper, out cookie);
                    _SinkHelper.m_dwCookie = cookie;
                    _SinkHelper.m_ConfigResultDelegate = value;
                    m_aEventSinkHelpers.Add(_SinkHelper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int helperCount = m_aEventSinkHelpers.Count;
                        int index = 0;
                        if ((0 < helperCount)) {
                            do  {
                                _INetFinderEvents_SinkHelper _SinkHelper = ((_INetFinderEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                                // Only ConfigResult helpers can match here. A DeviceReport
                                // subscription holding an equal delegate is left untouched.
                                if (((_SinkHelper.m_ConfigResultDelegate != null) && _SinkHelper.m_ConfigResultDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                                    // The count includes DeviceReport helpers too, so the
                                    // connection point stays open while any subscription to either
                                    // event remains.
                                    if ((helperCount == 1)) {
                                        // Releasing the runtime wrapper drops its COM reference.
                                        // Nulling both fields makes the provider look unconnected
                                        // again, so a later add runs Init.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index = (index + 1);
                            }
                            while ((index < helperCount));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Only stores the container; no COM call happens until the first add. The cast throws
        /// InvalidCastException if the object does not support IConnectionPointContainer.
        /// </summary>
        public _INetFinderEvents_EventProvider(object connectionPointContainer) {
            this.m_ConnectionPointContainer = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        /// Runs the finalization logic directly, then tells the garbage collector not to run the
        /// finalizer again for this instance.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Sink for the _ICooMonitorEvents interface. Each callback method passes its arguments
    /// unchanged and in order to the delegate field of the same name, and a null field drops that
    /// callback silently. The attributes have the same effect as on the _INetFinderEvents helper.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ICooMonitorEvents_SinkHelper : _ICooMonitorEvents {
        
        /// <summary>
        /// The fields are public so the code that creates a helper can set whichever ones it needs.
        /// Each field's delegate type takes the same parameter list as the callback method of the
        /// matching name.
        /// </summary>
        public _ICooMonitorEvents_VistaCIDReportEventHandler m_VistaCIDReportDelegate;
        
        public _ICooMonitorEvents_VistaProgramReportEventHandler m_VistaProgramReportDelegate;

        public _ICooMonitorEvents_VistaPanelStatusExEventHandler m_VistaPanelStatusExDelegate;

        public _ICooMonitorEvents_VistaPartitionStatusEventHandler m_VistaPartitionStatusDelegate;

        public _ICooMonitorEvents_VistaPartitionDescEventHandler m_VistaPartitionDescDelegate;

        public _ICooMonitorEvents_VistaArmPartitionResultEventHandler m_VistaArmPartitionResultDelegate;
        
        public _ICooMonitorEvents_VistaDisarmPartitionResultEventHandler m_VistaDisarmPartitionResultDelegate;

        public _ICooMonitorEvents_VistaBypassZoneResultEventHandler m_VistaBypassZoneResultDelegate;

        public _ICooMonitorEvents_VistaUnbypassZoneResultEventHandler m_VistaUnbypassZoneResultDelegate;

        public _ICooMonitorEvents_VistaZoneListByStateResultEventHandler m_VistaZoneListByStateResultDelegate;

        public _ICooMonitorEvents_VistaZoneInfoResultEventHandler m_VistaZoneInfoResultDelegate;

        public _ICooMonitorEvents_VistaUserLevelResultEventHandler m_VistaUserLevelResultDelegate;

        public _ICooMonitorEvents_VistaPartitionNumResultEventHandler m_VistaPartitionNumResultDelegate;

        public _ICooMonitorEvents_VistaZoneNumResultEventHandler m_VistaZoneNumResultDelegate;
        
        /// <summary>
        /// The FullControl, Victrix and Vista groups of fields each map to callbacks of the same
        /// prefix. Setting one field has no effect on the others.
        /// </summary>
        public _ICooMonitorEvents_FullControlPanelStatusEventHandler m_FullControlPanelStatusDelegate;

        public _ICooMonitorEvents_FullControlPanelCIDReportEventHandler m_FullControlPanelCIDReportDelegate;

        public _ICooMonitorEvents_FullControlPhoneLineBreakEventHandler m_FullControlPhoneLineBreakDelegate;

        public _ICooMonitorEvents_FullControlPanelTamperEventEventHandler m_FullControlPanelTamperEventDelegate;

        public _ICooMonitorEvents_VictrixPanelStatusEventEventHandler m_VictrixPanelStatusEventDelegate;

        public _ICooMonitorEvents_VictrixRtcEventEventHandler m_VictrixRtcEventDelegate;

        public _ICooMonitorEvents_VictrixCidEventEventHandler m_VictrixCidEventDelegate;
        
        public _ICooMonitorEvents_VictrixRelayResultEventHandler m_VictrixRelayResultDelegate;

        public _ICooMonitorEvents_VistaGetPanelTimeResultEventHandler m_VistaGetPanelTimeResultDelegate;

        /// <summary>
        /// Connection callbacks carry only the device string. Their delegates receive nothing else.
        /// </summary>
        public _ICooMonitorEvents_DeviceConnectedEventHandler m_DeviceConnectedDelegate;

        public _ICooMonitorEvents_DeviceDisConnectedEventHandler m_DeviceDisConnectedDelegate;

        public _ICooMonitorEvents_ModifyPasswdResultEventHandler m_ModifyPasswdResultDelegate;

        public _ICooMonitorEvents_NewDisplayMsgEventHandler m_NewDisplayMsgDelegate;

        public _ICooMonitorEvents_PanelStatusEventHandler m_PanelStatusDelegate;

        public _ICooMonitorEvents_ProgramDataEventHandler m_ProgramDataDelegate;

        public _ICooMonitorEvents_AppVerQueryResultEventHandler m_AppVerQueryResultDelegate;

        public _ICooMonitorEvents_BLVerQueryResultEventHandler m_BLVerQueryResultDelegate;

        public _ICooMonitorEvents_ModInfoQueryResultEventHandler m_ModInfoQueryResultDelegate;

        public _ICooMonitorEvents_ResetResultEventHandler m_ResetResultDelegate;

        public _ICooMonitorEvents_UpgradeProgressEventHandler m_UpgradeProgressDelegate;

        public _ICooMonitorEvents_UpgradeResultEventHandler m_UpgradeResultDelegate;

        public _ICooMonitorEvents_ModifyIPResultEventHandler m_ModifyIPResultDelegate;

        public _ICooMonitorEvents_ModifyModInfoResultEventHandler m_ModifyModInfoResultDelegate;
        
        public _ICooMonitorEvents_VistaPanelStatusEventHandler m_VistaPanelStatusDelegate;
        
        public _ICooMonitorEvents_VistaKeyResponseEventHandler m_VistaKeyResponseDelegate;
        
        public _ICooMonitorEvents_VistaDummyEventHandler m_VistaDummyDelegate;
        
        public _ICooMonitorEvents_PanelStatusExEventHandler m_PanelStatusExDelegate;
        
        public _ICooMonitorEvents_PanelConnectedEventHandler m_PanelConnectedDelegate;
        
        public _ICooMonitorEvents_PanelDisConnectedEventHandler m_PanelDisConnectedDelegate;
        
        public _ICooMonitorEvents_ArmReportEventHandler m_ArmReportDelegate;
        
        public _ICooMonitorEvents_DuressReportEventHandler m_DuressReportDelegate;
        
        public _ICooMonitorEvents_ProgramReportEventHandler m_ProgramReportDelegate;
        
        public _ICooMonitorEvents_ModifyPTResultEventHandler m_ModifyPTResultDelegate;
        
        public _ICooMonitorEvents_NewAlarmEventHandler m_NewAlarmDelegate;
        
        public _ICooMonitorEvents_NewTroubleEventHandler m_NewTroubleDelegate;
        
        public _ICooMonitorEvents_RPSReportEventHandler m_RPSReportDelegate;
        
        public _ICooMonitorEvents_SoftZoneAlarmEventHandler m_SoftZoneAlarmDelegate;
        
        public _ICooMonitorEvents_FaultRestoreEventHandler m_FaultRestoreDelegate;
        
        public _ICooMonitorEvents_LRRQueryResultEventHandler m_LRRQueryResultDelegate;

        public _ICooMonitorEvents_EnableKeypadResultEventHandler m_EnableKeypadResultDelegate;

        public _ICooMonitorEvents_VistaKeypadInfoEventHandler m_VistaKeypadInfoDelegate;
        
        /// <summary>
        /// Cookie from Advise, kept here for the matching Unadvise, the same way as the cookie on
        /// the _INetFinderEvents helper.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Every callback in this class takes the device string as its first argument. That lets
        /// one handler serve several devices and still tell which one raised the event.
        /// </summary>
        public void VistaCIDReport(string device, int arg1, string arg2, int arg3, string arg4, string arg5, int arg6, string arg7) {
            if ((this.m_VistaCIDReportDelegate != null)) {
                this.m_VistaCIDReportDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
            }
        }
        
        public void VistaProgramReport(string device, int arg1, int arg2) {
            if ((this.m_VistaProgramReportDelegate != null)) {
                this.m_VistaProgramReportDelegate(device, arg1, arg2);
            }
        }
        
        /// <summary>
        /// Enum-typed arguments such as SystemState and PowerState are passed on exactly as
        /// received, with no check against their defined values.
        /// </summary>
        public void VistaPanelStatusEx(string device, SystemState systemState, PowerState powerState, BatteryState batteryState, CommState commState) {
            if ((this.m_VistaPanelStatusExDelegate != null)) {
                this.m_VistaPanelStatusExDelegate(device, systemState, powerState, batteryState, commState);
            }
        }
        
        /// <summary>
        /// VistaCalErrorCode comes second in many Vista result callbacks. The helper does not
        /// inspect it, so handlers must check the error code themselves before trusting the later
        /// arguments.
        /// </summary>
        public void VistaPartitionStatus(string device, VistaCalErrorCode errorCode, int arg2, int arg3) {
            if ((this.m_VistaPartitionStatusDelegate != null)) {
                this.m_VistaPartitionStatusDelegate(device, errorCode, arg2, arg3);
            }
        }
        
        public void VistaPartitionDesc(string device, VistaCalErrorCode errorCode, int arg2, string arg3) {
            if ((this.m_VistaPartitionDescDelegate != null)) {
                this.m_VistaPartitionDescDelegate(device, errorCode, arg2, arg3);
            }
        }
        
        public void VistaArmPartitionResult(string device, VistaCalErrorCode errorCode, int arg2) {
            if ((this.m_VistaArmPartitionResultDelegate != null)) {
                this.m_VistaArmPartitionResultDelegate(device, errorCode, arg2);
            }
        }
        
        public void VistaDisarmPartitionResult(string device, VistaCalErrorCode errorCode, int arg2) {
            if ((this.m_VistaDisarmPartitionResultDelegate != null)) {
                this.m_VistaDisarmPartitionResultDelegate(device, errorCode, arg2);
            }
        }
        
        public void VistaBypassZoneResult(string device, string arg1) {
            if ((this.m_VistaBypassZoneResultDelegate != null)) {
                this.m_VistaBypassZoneResultDelegate(device, arg1);
            }
        }
        
        public void VistaUnbypassZoneResult(string device, string arg1) {
            if ((this.m_VistaUnbypassZoneResultDelegate != null)) {
                this.m_VistaUnbypassZoneResultDelegate(device, arg1);
            }
        }
        
        public void VistaZoneListByStateResult(string device, VistaCalErrorCode errorCode, int arg2, int arg3, string arg4) {
            if ((this.m_VistaZoneListByStateResultDelegate != null)) {
                this.m_VistaZoneListByStateResultDelegate(device, errorCode, arg2, arg3, arg4);
            }
        }
        
        /// <summary>
        /// Eight arguments, including two enums, are forwarded by position. The handler's parameter
        /// order must therefore match the COM callback's order.
        /// </summary>
        public void VistaZoneInfoResult(string device, VistaCalErrorCode errorCode, int arg2, int arg3, int arg4, VistaZoneType zoneType, VistaDeviceType deviceType, string arg7) {
            if ((this.m_VistaZoneInfoResultDelegate != null)) {
                this.m_VistaZoneInfoResultDelegate(device, errorCode, arg2, arg3, arg4, zoneType, deviceType, arg7);
            }
        }
        
        public void VistaUserLevelResult(string device, VistaCalErrorCode errorCode, string arg2, int arg3) {
            if ((this.m_VistaUserLevelResultDelegate != null)) {
                this.m_VistaUserLevelResultDelegate(device, errorCode, arg2, arg3);
            }
        }
        
        public void VistaPartitionNumResult(string device, VistaCalErrorCode errorCode, int arg2) {
            if ((this.m_VistaPartitionNumResultDelegate != null)) {
                this.m_VistaPartitionNumResultDelegate(device, errorCode, arg2);
            }
        }
        
        public void VistaZoneNumResult(string device, VistaCalErrorCode errorCode, int arg2, int arg3) {
            if ((this.m_VistaZoneNumResultDelegate != null)) {
                this.m_VistaZoneNumResultDelegate(device, errorCode, arg2, arg3);
            }
        }
        
        /// <summary>
        /// All five integer arguments after the device string are passed through untouched. The
        /// helper does no range checks or conversions on any callback.
        /// </summary>
        public void FullControlPanelStatus(string device, int arg1, int arg2, int arg3, int arg4, int arg5) {
            if ((this.m_FullControlPanelStatusDelegate != null)) {
                this.m_FullControlPanelStatusDelegate(device, arg1, arg2, arg3, arg4, arg5);
            }
        }
        
        public void FullControlPanelCIDReport(string device, string arg1, int arg2, string arg3, string arg4, int arg5, string arg6) {
            if ((this.m_FullControlPanelCIDReportDelegate != null)) {
                this.m_FullControlPanelCIDReportDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6);
            }
        }
        
        public void FullControlPhoneLineBreak(string device, string arg1, int arg2) {
            if ((this.m_FullControlPhoneLineBreakDelegate != null)) {
                this.m_FullControlPhoneLineBreakDelegate(device, arg1, arg2);
            }
        }
        
        public void FullControlPanelTamperEvent(string device, string arg1, int arg2) {
            if ((this.m_FullControlPanelTamperEventDelegate != null)) {
                this.m_FullControlPanelTamperEventDelegate(device, arg1, arg2);
            }
        }
        
        /// <summary>
        /// Largest callback here: a string and ten integers after the device string, forwarded in
        /// the same positions.
        /// </summary>
        public void VictrixPanelStatusEvent(string device, string arg1, int arg2, int arg3, int arg4, int arg5, int arg6, int arg7, int arg8, int arg9, int arg10, int arg11) {
            if ((this.m_VictrixPanelStatusEventDelegate != null)) {
                this.m_VictrixPanelStatusEventDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11);
            }
        }
        
        public void VictrixRtcEvent(string device, int arg1) {
            if ((this.m_VictrixRtcEventDelegate != null)) {
                this.m_VictrixRtcEventDelegate(device, arg1);
            }
        }
        
        public void VictrixCidEvent(string device, string arg1, string arg2, int arg3, string arg4, string arg5, string arg6) {
            if ((this.m_VictrixCidEventDelegate != null)) {
                this.m_VictrixCidEventDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6);
            }
        }
        
        public void VictrixRelayResult(string device, int arg1, string arg2) {
            if ((this.m_VictrixRelayResultDelegate != null)) {
                this.m_VictrixRelayResultDelegate(device, arg1, arg2);
            }
        }
        
        /// <summary>
        /// Eight integers forwarded as received. Any combining of them, for example into a time
        /// value, is left to the handler.
        /// </summary>
        public void VistaGetPanelTimeResult(string device, int arg1, int arg2, int arg3, int arg4, int arg5, int arg6, int arg7, int arg8) {
            if ((this.m_VistaGetPanelTimeResultDelegate != null)) {
                this.m_VistaGetPanelTimeResultDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8);
            }
        }
        
        /// <summary>
        /// Called with only the device string. With no delegate set, the notification is lost,
        /// because the helper neither queues nor records callbacks.
        /// </summary>
        public void DeviceConnected(string device) {
            if ((this.m_DeviceConnectedDelegate != null)) {
                this.m_DeviceConnectedDelegate(device);
            }
        }
        
        public void DeviceDisConnected(string device) {
            if ((this.m_DeviceDisConnectedDelegate != null)) {
                this.m_DeviceDisConnectedDelegate(device);
            }
        }
        
        public void ModifyPasswdResult(string device, int arg1) {
            if ((this.m_ModifyPasswdResultDelegate != null)) {
                this.m_ModifyPasswdResultDelegate(device, arg1);
            }
        }
        
        public void NewDisplayMsg(string device, string arg1) {
            if ((this.m_NewDisplayMsgDelegate != null)) {
                this.m_NewDisplayMsgDelegate(device, arg1);
            }
        }
        
        public void PanelStatus(string device, string arg1, int arg2, ZoneType zoneType, int arg4) {
            if ((this.m_PanelStatusDelegate != null)) {
                this.m_PanelStatusDelegate(device, arg1, arg2, zoneType, arg4);
            }
        }
        
        public void ProgramData(string device, string arg1, string arg2) {
            if ((this.m_ProgramDataDelegate != null)) {
                this.m_ProgramDataDelegate(device, arg1, arg2);
            }
        }
        
        public void AppVerQueryResult(string device, int arg1, string arg2) {
            if ((this.m_AppVerQueryResultDelegate != null)) {
                this.m_AppVerQueryResultDelegate(device, arg1, arg2);
            }
        }
        
        public void BLVerQueryResult(string device, int arg1, string arg2) {
            if ((this.m_BLVerQueryResultDelegate != null)) {
                this.m_BLVerQueryResultDelegate(device, arg1, arg2);
            }
        }
        
        public void ModInfoQueryResult(string device, int arg1, int arg2, int arg3) {
            if ((this.m_ModInfoQueryResultDelegate != null)) {
                this.m_ModInfoQueryResultDelegate(device, arg1, arg2, arg3);
            }
        }
        
        public void ResetResult(string device, int arg1) {
            if ((this.m_ResetResultDelegate != null)) {
                this.m_ResetResultDelegate(device, arg1);
            }
        }
        
        /// <summary>
        /// Raised repeatedly while an operation runs. Each call reaches the delegate on whatever
        /// thread the COM side uses, since the helper does no thread switching.
        /// </summary>
        public void UpgradeProgress(string device, int arg1) {
            if ((this.m_UpgradeProgressDelegate != null)) {
                this.m_UpgradeProgressDelegate(device, arg1);
            }
        }
        
        /// <summary>
        /// The IPMUpgradeResult reference is handed straight to the delegate. The helper does not
        /// keep it after the call returns.
        /// </summary>
        public void UpgradeResult(string device, IPMUpgradeResult result) {
            if ((this.m_UpgradeResultDelegate != null)) {
                this.m_UpgradeResultDelegate(device, result);
            }
        }
        
        public void ModifyIPResult(string device, int arg1) {
            if ((this.m_ModifyIPResultDelegate != null)) {
                this.m_ModifyIPResultDelegate(device, arg1);
            }
        }
        
        public void ModifyModInfoResult(string device, int arg1) {
            if ((this.m_ModifyModInfoResultDelegate != null)) {
                this.m_ModifyModInfoResultDelegate(device, arg1);
            }
        }
        
        public void VistaPanelStatus(string device, string arg1, int arg2, int arg3, int arg4, int arg5, int arg6) {
            if ((this.m_VistaPanelStatusDelegate != null)) {
                this.m_VistaPanelStatusDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6);
            }
        }
        
        /// <summary>
        /// KeyCode is forwarded as received, like every other enum argument in this class.
        /// </summary>
        public void VistaKeyResponse(string device, KeyCode keyCode) {
            if ((this.m_VistaKeyResponseDelegate != null)) {
                this.m_VistaKeyResponseDelegate(device, keyCode);
            }
        }
        
        /// <summary>
        /// Forwards a VistaPanelState value like any other callback. The helper treats it the same
        /// as the rest.
        /// </summary>
        public void VistaDummy(string device, VistaPanelState panelState) {
            if ((this.m_VistaDummyDelegate != null)) {
                this.m_VistaDummyDelegate(device, panelState);
            }
        }
        
        public void PanelStatusEx(string device, string arg1, int arg2, int arg3, int arg4, int arg5, int arg6) {
            if ((this.m_PanelStatusExDelegate != null)) {
                this.m_PanelStatusExDelegate(device, arg1, arg2, arg3, arg4, arg5, arg6);
            }
        }
        
        public void PanelConnected(string device, string arg1, int arg2) {
            if ((this.m_PanelConnectedDelegate != null)) {
                this.m_PanelConnectedDelegate(device, arg1, arg2);
            }
        }
        
        public void PanelDisConnected(string device, string arg1, int arg2) {
            if ((this.m_PanelDisConnectedDelegate != null)) {
                this.m_PanelDisConnectedDelegate(device, arg1, arg2);
            }
        }
        
        public void ArmReport(string device, string arg1, int arg2, int arg3, int arg4) {
            if ((this.m_ArmReportDelegate != null)) {
                this.m_ArmReportDelegate(device, arg1, arg2, arg3, arg4);
            }
        }
        
        public void DuressReport(string device, string arg1, int arg2, int arg3, int arg4) {
            if ((this.m_DuressReportDelegate != null)) {
                this.m_DuressReportDelegate(device, arg1, arg2, arg3, arg4);
            }
        }
        
        public void ProgramReport(string device, string arg1, int arg2, int arg3) {
            if ((this.m_ProgramReportDelegate != null)) {
                this.m_ProgramReportDelegate(device, arg1, arg2, arg3);
            }
        }
        
        public void ModifyPTResult(string device, int arg1) {
            if ((this.m_ModifyPTResultDelegate != null)) {
                this.m_ModifyPTResultDelegate(device, arg1);
            }
        }
        
        public void NewAlarm(string device, string arg1, int arg2, int arg3, int arg4) {
            if ((this.m_NewAlarmDelegate != null)) {
                this.m_NewAlarmDelegate(device, arg1, arg2, arg3, arg4);
            }
        }
        
        public void NewTrouble(string device, string arg1, int arg2, int arg3, int arg4) {
            if ((this.m_NewTroubleDelegate != null)) {
                this.m_NewTroubleDelegate(device, arg1, arg2, arg3, arg4);
            }
        }
        
        public void RPSReport(string device, string arg1, int arg2, int arg3, int arg4) {
            if ((this.m_RPSReportDelegate != null)) {
                this.m_RPSReportDelegate(device, arg1, arg2, arg3, arg4);
            }
        }
        
        /// <summary>
        /// SoftZoneType is passed through in the fourth position, where PanelStatus passes its
        /// ZoneType.
        /// </summary>
        public void SoftZoneAlarm(string device, string arg1, int arg2, SoftZoneType zoneType, int arg4) {
            if ((this.m_SoftZoneAlarmDelegate != null)) {
                this.m_SoftZoneAlarmDelegate(device, arg1, arg2, zoneType, arg4);
            }
        }
        
        public void FaultRestore(string device, string arg1, int arg2, int arg3) {
            if ((this.m_FaultRestoreDelegate != null)) {
                this.m_FaultRestoreDelegate(device, arg1, arg2, arg3);
            }
        }
        
        public void LRRQueryResult(string device, int arg1, int arg2) {
            if ((this.m_LRRQueryResultDelegate != null)) {
                this.m_LRRQueryResultDelegate(device, arg1, arg2);
            }
        }

        public void EnableKeypadResult(string device, int arg1) {
            if ((this.m_EnableKeypadResultDelegate != null)) {
                this.m_EnableKeypadResultDelegate(device, arg1);
            }
        }

        /// <summary>
        /// Last callback. As with the others, if the delegate throws, the exception propagates out
        /// of this method back toward the COM caller.
        /// </summary>
        public void VistaKeypadInfo(string device, int arg1, int arg2, string arg3, int arg4, int arg5) {
            if ((this.m_VistaKeypadInfoDelegate != null)) {
                this.m_VistaKeypadInfoDelegate(device, arg1, arg2, arg3, arg4, arg5);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly creates helpers. It clears the cookie and every
        /// delegate field, so a new helper forwards nothing until its creator sets a field. The
        /// explicit nulls match the defaults the fields already get.
        /// </summary>
        internal _ICooMonitorEvents_SinkHelper() {
            m_dwCookie = 0;
            m_VistaCIDReportDelegate = null;
            m_VistaProgramReportDelegate = null;
            m_VistaPanelStatusExDelegate = null;
            m_VistaPartitionStatusDelegate = null;
            m_VistaPartitionDescDelegate = null;
            m_VistaArmPartitionResultDelegate = null;
            m_VistaDisarmPartitionResultDelegate = null;
            m_VistaBypassZoneResultDelegate = null;
            m_VistaUnbypassZoneResultDelegate = null;
            m_VistaZoneListByStateResultDelegate = null;
            m_VistaZoneInfoResultDelegate = null;
            m_VistaUserLevelResultDelegate = null;
            m_VistaPartitionNumResultDelegate = null;
            m_VistaZoneNumResultDelegate = null;
            m_FullControlPanelStatusDelegate = null;
            m_FullControlPanelCIDReportDelegate = null;
            m_FullControlPhoneLineBreakDelegate = null;
            m_FullControlPanelTamperEventDelegate = null;
            m_VictrixPanelStatusEventDelegate = null;
            m_VictrixRtcEventDelegate = null;
            m_VictrixCidEventDelegate = null;
            m_VictrixRelayResultDelegate = null;
            m_VistaGetPanelTimeResultDelegate = null;
            m_DeviceConnectedDelegate = null;
            m_DeviceDisConnectedDelegate = null;
            m_ModifyPasswdResultDelegate = null;
            m_NewDisplayMsgDelegate = null;
            m_PanelStatusDelegate = null;
            m_ProgramDataDelegate = null;
            m_AppVerQueryResultDelegate = null;
            m_BLVerQueryResultDelegate = null;
            m_ModInfoQueryResultDelegate = null;
            m_ResetResultDelegate = null;
            m_UpgradeProgressDelegate = null;
            m_UpgradeResultDelegate = null;
            m_ModifyIPResultDelegate = null;
            m_ModifyModInfoResultDelegate = null;
            m_VistaPanelStatusDelegate = null;
            m_VistaKeyResponseDelegate = null;
            m_VistaDummyDelegate = null;
            m_PanelStatusExDelegate = null;
            m_PanelConnectedDelegate = null;
            m_PanelDisConnectedDelegate = null;
            m_ArmReportDelegate = null;
            m_DuressReportDelegate = null;
            m_ProgramReportDelegate = null;
            m_ModifyPTResultDelegate = null;
            m_NewAlarmDelegate = null;
            m_NewTroubleDelegate = null;
            m_RPSReportDelegate = null;
            m_SoftZoneAlarmDelegate = null;
            m_FaultRestoreDelegate = null;
            m_LRRQueryResultDelegate = null;
            m_EnableKeypadResultDelegate = null;
            m_VistaKeypadInfoDelegate = null;
        }
    }
}
