/*
 * Declares the managed view of a COM library that finds IP modules on a network and configures
 * them: two interfaces, two creatable classes that implement them, and the enums passed across the
 * boundary. Calls on NetFinderClass and IPMDeviceClass have no managed body; the runtime forwards
 * each one through COM to the registered object with the matching GUID. A device object is handed
 * to NetFinderClass.ConfigPanel, and results come back as int returns and through the DeviceReport
 * and ConfigResult events. Each method carries a DispId that must agree between an interface and
 * the class implementing it.
 */
namespace IPModuleLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///Dual interface</summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("F7133E54-3ED2-43A8-9329-CBF336885F4D")]
    public interface IIPMDevice {
        
        /// <summary>
        /// Hidden from type browsers; the ref byte is marshaled as the address of a single byte
        /// with no length beside it, and In makes the transfer one-way into the object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void SetRawdata(
                        [System.Runtime.InteropServices.In()] ref byte bytInfo);
        
        /// <summary>
        /// In and Out together let a value the object writes through the address reach the caller's
        /// variable; DispId 13 here must stay equal to the one on IPMDeviceClass.GetRawData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void GetRawData(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte bytInfo);
    }
    
    /// <summary>
    ///Dual interface</summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("836403F8-E1B5-46EA-A865-13F0C173D322")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface INetFinder {
        
        /// <summary>
        /// Early-bound calls on an imported interface go by vtable position, so inserting or
        /// reordering members here shifts every later call onto the wrong slot; DispIds govern only
        /// late-bound IDispatch calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Startup();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void Shutdown();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int FindAllPanel();
        
        /// <summary>
        /// MatchAttr picks how Addr is to be matched, and Addr is converted to a BSTR for the call;
        /// the int result comes straight from the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        int FindPanel([System.Runtime.InteropServices.In()] FindWay MatchAttr, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Addr);
        
        /// <summary>
        /// The device crosses as a COM interface pointer, so an IPMDeviceClass instance can be
        /// passed since it implements IPMDevice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int ConfigPanel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IPMDevice device);
        
        /// <summary>
        /// The DispIds jump from 4 to 6, so no member of this interface answers to DispId 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void Stop();
    }

    /// <summary>
    /// Every member is a single power of two, so a state word is tested member by member with a
    /// bitwise AND; for example 16 | 512 = 528 holds both VistaReady and VistaArmAway. The type has
    /// no Flags attribute, so ToString on such a combined value prints the number rather than
    /// names.
    /// </summary>
    public enum VistaPanelState
    {
        VistaTrouble = 2,
        VistaReady = 16,
        VistaFire = 32,
        VistaLowBattery = 64,
        VistaArmStay = 128,
        VistaAlarm = 256,
        VistaArmAway = 512,
        VistaACPower = 1024,
        VistaBypass = 2048,
        VistaChime = 4096,
        VistaProgramBit = 8192,
        VistaArmInstant = 16384,
    }

    /// <summary>
    /// Values 2 and 7 have no member, and 0 marks an unused device slot, which is also what a
    /// default-initialized field of this type holds.
    /// </summary>
    public enum VistaDeviceType
    {
        VDT_UNUSEDDEVICE = 0,
        VDT_ALPHA_KEYPAD = 1,
        VDT_RF_RECEIVER = 3,
        VDT_OUTPUT_RELAY = 4,
        VDT_VOICE_MODULE = 5,
        VDT_LRR_AND_NI = 6,
        VDT_FIRE_DISPLAY = 8,
        VDT_GATEWAY_MODULE = 9,
        VDT_PANELLINK_MODULE = 10,
    }

    /// <summary>
    /// VEC_OK is 0, so a default-initialized value reads as success; codes run 1 through 10 with
    /// VEC_UNKNOWN set apart at 250, and any other number cast to this type has no name.
    /// </summary>
    public enum VistaCalErrorCode
    {
        VEC_OK = 0,
        VEC_GOTOFAILED = (int)1,
        VEC_USERCODE_INVALID = (int)2,
        VEC_PARTITIONNO_INVALID = (int)3,
        VEC_ZONENO_INVALID = (int)4,
        VEC_ZONESTATUS_INVALID = (int)5,
        VEC_BYPASS_NUM_INVALID = (int)6,
        VEC_KEYPADCHAR_NOACK = (int)7,
        VEC_IPMODE_FAIL = (int)8,
        VEC_HEARTBEAT_FAIL = (int)9,
        VEC_SLAVE_SERVER_FAIL = (int)10,
        VEC_UNKNOWN = (int)250,
    }

    /// <summary>
    /// SPT_Unknown at 0 is the default, so an unset field reads as unknown rather than as a real
    /// model.
    /// </summary>
    public enum SubPanelType
    {
        SPT_Unknown = 0,
        SPT_238C = (int)1,
        SPT_236TL = (int)2,
        SPT_2316TL = (int)3,
        SPT_238CPLUS = (int)4,
        SPT_236PLUS = (int)5,
        SPT_2316PLUS = (int)6,
    }

    /// <summary>
    /// No member has the value 0, so a default-initialized SoftZoneType holds a value outside the
    /// named set; the same holds for PowerState and SystemState below.
    /// </summary>
    public enum SoftZoneType
    {
        Medical_Zone = (int)1,
        Fire_Zone = (int)2,
        Police_Zone = (int)3,
    }

    public enum PowerState
    {
        PS_ACON = (int)1,
        PS_ACLOSS = (int)2,
    }

    public enum SystemState
    {
        SS_ONLINE = (int)1,
        SS_PROGRAMMING = (int)2,
        SS_DOWNLOADING = (int)3,
        SS_OFFLINE = (int)4,
    }

    /// <summary>
    /// ConfigRefused is 0 and is the default, so an unset result reads as a refusal rather than as
    /// an error.
    /// </summary>
    public enum IPMConfigResult
    {
        ConfigRefused = 0,
        ConfigAccepted = (int)1,
        ConfigError = (int)2,
    }

    /// <summary>
    /// PT_Unknown is 255, not 0, so default(PanelType) is PT_23 and "not yet known" must be
    /// assigned explicitly. Values are not contiguous: 0 to 8, then 12, 48 to 50 and 250, leaving 9
    /// to 11 unnamed.
    /// </summary>
    public enum PanelType
    {
        PT_Unknown = (int)255,
        PT_23 = (int)0,
        PT_Vista = (int)1,
        PT_MCM23 = (int)2,
        PT_MCMVista = (int)3,
        PT_FullControl23 = (int)4,
        PT_FullControlMCM23 = (int)5,
        PT_IPMPRO_Vista = (int)6,
        PT_IPM_Vista_SuperII = (int)7,
        PT_Compact4 = (int)8,
        PT_Victrix = (int)48,
        PT_Victrix_6 = (int)49,
        PT_Victrix_2 = (int)50,
        PT_IPRELAY = (int)250,
        PT_SCTIPM = (int)12,
    }

    /// <summary>
    /// UpgradeCannotStart is 0 and so is the default value of this type.
    /// </summary>
    public enum IPMUpgradeResult
    {
        UpgradeCannotStart = 0,
        UpgradeFailed = (int)1,
        UpgradeInvalidate = (int)2,
        UpgradeSuccess = (int)3,
        UpgradeStoped = (int)4,
    }

    /// <summary>
    /// FLicensed means COM creates this class through a licensing class factory, so construction
    /// can fail where no license is available. ClassInterfaceType.None leaves callers reaching its
    /// members only through the interfaces it lists. ComSourceInterfaces names _INetFinderEvents as
    /// the outgoing interface the events below are wired to, the list ending in a double null.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("IPModuleLib._INetFinderEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FLicensed)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("9D2ACC7E-B85C-433F-8A5B-043FCCF38BE9")]
    public class NetFinderClass : INetFinder, NetFinder, _INetFinderEvents_Event {
        
        /// <summary>
        /// Each extern method has no managed body; its DispId matches the INetFinder member it
        /// implements, and late-bound calls depend on that match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void Startup();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void Shutdown();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern int FindAllPanel();
        
        /// <summary>
        /// Same parameter shapes as INetFinder.FindPanel, including the BSTR conversion of Addr.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern int FindPanel([System.Runtime.InteropServices.In()] FindWay MatchAttr, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Addr);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern int ConfigPanel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IPMDevice device);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern void Stop();

        // _INetFinderEvents_Event, which the class names; the runtime routes both to the
        // connection point through _INetFinderEvents_EventProvider.
        public virtual extern event _INetFinderEvents_DeviceReportEventHandler DeviceReport;

        /// <summary>
        /// Handlers on either event stay attached until removed, so remove them before releasing
        /// the object to stop the COM side calling back.
        /// </summary>
        public virtual extern event _INetFinderEvents_ConfigResultEventHandler ConfigResult;
    }

    /// <summary>
    /// Digits 0 to 9 map to their own values and the six letters take 10 to 15 in reverse order, X
    /// at 10 through A at 15, so every code fits in four bits.
    /// </summary>
    public enum KeyCode
    {
        KeyCode_0 = 0,
        KeyCode_1 = (int)1,
        KeyCode_2 = (int)2,
        KeyCode_3 = (int)3,
        KeyCode_4 = (int)4,
        KeyCode_5 = (int)5,
        KeyCode_6 = (int)6,
        KeyCode_7 = (int)7,
        KeyCode_8 = (int)8,
        KeyCode_9 = (int)9,
        KeyCode_X = (int)10,
        KeyCode_H = (int)11,
        KeyCode_D = (int)12,
        KeyCode_C = (int)13,
        KeyCode_B = (int)14,
        KeyCode_A = (int)15,
    }

    /// <summary>
    /// Creatable device object with no class interface; it is the kind of object ConfigPanel
    /// accepts, since it implements IPMDevice. Both methods are hidden from type browsers yet
    /// remain callable.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("3EC583DB-262C-442B-B934-96124BE5F7E2")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class IPMDeviceClass : IIPMDevice, IPMDevice {
        
        /// <summary>
        /// Keep DispId 11 in step with IIPMDevice.SetRawdata; DispId 12 is used by neither method
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void SetRawdata([System.Runtime.InteropServices.In()] ref byte bytInfo);
        
        /// <summary>
        /// After the call returns, the caller's byte holds whatever the object wrote through the
        /// address.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern void GetRawData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte bytInfo);
    }
}
