/*
 * Declares the managed entry points into two native libraries: BuildDumpCards.dll, which computes
 * card bit patterns and builds or dumps card files, and VertX.DLL, whose calls mostly take a
 * macAddr string. Every member is a static extern, so each call goes straight through the P/Invoke
 * marshaller with no managed code in between. Strings go out as ANSI text, StringBuilder arguments
 * are caller-allocated buffers that native code fills, and ref ints carry values both in and out.
 * Many VertX calls come as a plain form and an Rsp form that takes a leading int ident. Five
 * delegate types let the library push text into managed code once they are registered through the
 * Set*Callback imports.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Lorroto
{
    /// <summary>
    /// Holds only static extern declarations and nested delegate types, so it keeps no instance
    /// state. Its BuildDumpCards members are marked public, but they cannot be reached from outside
    /// the assembly because the class itself has default internal accessibility.
    /// </summary>
    class VertXDLL
    {
        /// <summary>
        /// All five callback delegates share this signature: native code passes a text buffer, and
        /// the marshaller surfaces it as a StringBuilder. They are separate delegate types, so a
        /// delegate instance of one type cannot be handed to another type's setter. None has an
        /// UnmanagedFunctionPointer attribute, so the marshalled function pointer uses the
        /// platform's default calling convention.
        /// </summary>
        internal delegate void AlarmCallback(System.Text.StringBuilder arr);
        /// <summary>
        /// Registered through SetConnectedControllersCallback. The handler runs on whatever thread
        /// the native library calls it from, which need not be the thread that registered it. Code
        /// here that touches UI or shared state needs its own synchronization.
        /// </summary>
        internal delegate void ConnectedControllerCallback(System.Text.StringBuilder arr);
        /// <summary>
        /// The disconnected counterpart, registered through SetDisconnectedControllersCallback. The
        /// same threading rule applies.
        /// </summary>
        internal delegate void DisconnectedControllerCallback(System.Text.StringBuilder arr);
        /// <summary>
        /// Registered through SetEventCallback. It is the push path beside the NumberUnreadEvents
        /// and GetNextEvent polling declarations.
        /// </summary>
        internal delegate void EventCallback(System.Text.StringBuilder arr);
        /// <summary>
        /// Registered through SetHereIAmCallback. GetNumberHereIAm and GetNextHereIAm are the
        /// matching count and fetch declarations.
        /// </summary>
        internal delegate void HereIAmCallback(System.Text.StringBuilder arr);

        /// <summary>
        /// The result is written into cardbitpattern, and cardbitpatternsize tells native code how
        /// large that buffer is. The marshaller sizes the buffer from the builder's Capacity, so
        /// pass a size no larger than that Capacity, e.g. new StringBuilder(512) with 512. No
        /// CharSet is given, so strings marshal as ANSI by default. A missing DLL or export
        /// surfaces as an exception on the first call, not at load time.
        /// </summary>
        [DllImport("BuildDumpCards.dll")]
        public static extern int ComputeCardBitPattern(int cardsetid, string cardnumber, string path,
                                               string fmtsfile, string cardsetfile, string logfile,
                                               int loglvl, System.Text.StringBuilder cardbitpattern, int cardbitpatternsize);

        /// <summary>
        /// Takes a cardsetdefinition string where the first variant takes cardsetid and
        /// cardsetfile, and puts cardnumber first. The same buffer-size rule holds for
        /// cardbitpattern.
        /// </summary>
        [DllImport("BuildDumpCards.dll")]
        public static extern int ComputeCardBitPattern2(string cardnumber, string cardsetdefinition, string path,
                                                string formatfile, string logfile,
                                                int loglvl, System.Text.StringBuilder cardbitpattern, int cardbitpatternsize);

        /// <summary>
        /// BuildCards and DumpCardFile share the path, identfile, accessfile, fmtsfile,
        /// cardsetfile, logfile and loglvl parameters. BuildCards adds an inputfile argument where
        /// DumpCardFile adds an outputfile. Both report only through their int return.
        /// </summary>
        [DllImport("BuildDumpCards.dll")]
        public static extern int BuildCards(string path, string inputfile,
                                string identfile, string accessfile,
                                string fmtsfile, string cardsetfile,
                                string logfile, int loglvl);

        /// <summary>
        /// Its argument order differs from BuildCards: outputfile sits after cardsetfile instead of
        /// inputfile after path. Native code binds arguments by position alone, so a call written
        /// by analogy with BuildCards would send paths to the wrong parameters.
        /// </summary>
        [DllImport("BuildDumpCards.dll")]
        public static extern int DumpCardFile(string path,
                                  string identfile, string accessfile,
                                  string fmtsfile, string cardsetfile,
                                  string outputfile, string logfile, int loglvl);

        /// <summary>
        /// EntryPoint names the export explicitly, so the managed method could be renamed without
        /// breaking the binding. It takes no arguments, so whatever it changes lives inside the
        /// native library between calls rather than being passed with each call.
        /// </summary>
        [DllImportAttribute("BuildDumpCards.dll", EntryPoint = "enable_delete_flag")]
        public static extern void enable_delete_flag();

        /// <summary>
        /// Counterpart of enable_delete_flag, with the same argument-free shape.
        /// </summary>
        [DllImportAttribute("BuildDumpCards.dll", EntryPoint = "disable_delete_flag")]
        public static extern void disable_delete_flag();

        /// <summary>
        /// Passes 26 arguments that native code matches purely by position, so reordering or
        /// dropping one misbinds every later value without any error. Dates and times travel as
        /// strings, and the caller must format them. uniqueID and escortID are uint, so a value
        /// such as 3000000000 passes intact instead of wrapping negative.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int AddModCardRecord2(string macAddr, int cardSetID,
            int noFormat, string
        cardNumber, string pin, int accessType, uint uniqueID, int accessGroup1,
        int accessGroup2, int accessGroup3, int accessGroup4, int accessGroup5,
        int accessGroup6, int accessGroup7, int accessGroup8, int extendedAccess,
        int passbackExempt, int pinCmds, string startDate, string startTime,
        string EndDate, string EndTime, uint escortID, int inElevGroup,
        int outElevGroup, int pinExempt);
        /// <summary>
        /// Shares the shape of DebugLevel, EventLogSize, RecvWaitTime and ResetDLLTime: an int mode
        /// plus a ref int. A ref sends the caller's current value in and receives whatever native
        /// code writes back, so initialize the variable before the call.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int AlarmLogSize(int mode, ref int logSize);
        /// <summary>
        /// Its ident form is RspCmdOutputFunction2. The trailing suffix differs between the two,
        /// but after the ident they take the same target, functionCode and state ints.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int CmdOutputFunction3(string macAddr, int target,
            int functionCode, int state);
        /// <summary>
        /// Addresses a controller by ipaddr and port instead of macAddr. RspContactController is
        /// its ident form.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ContactController(string ipaddr, int port);
        /// <summary>
        /// Fills info up to infoSize characters. RspControllerInfo takes no buffer at all.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ControllerInfo(string macAddr, StringBuilder
        info, int infoSize);
        /// <summary>
        /// Same mode-plus-ref shape as AlarmLogSize.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DebugLevel(int mode, ref int level);
        /// <summary>
        /// DeleteCardRecord, UndeleteCardRecord and UpdateCardRecord all identify a record by
        /// cardSetID, noFormat, cardNumber and pin in that order. UpdateCardRecord places a mode
        /// int before them.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DeleteCardRecord(string macAddr, int cardSetID,
            int noFormat, string cardNumber, string pin);
        /// <summary>
        /// Fills interfaces with the result. RspDiscoverInterfaces differs in shape: it takes an
        /// int chain and no buffer.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DiscoverInterfaces2(string macAddr, StringBuilder
        interfaces, int interfacesSize);
        /// <summary>
        /// DownloadInterfaceEEPROM, DownloadInterfaceProgram and DriveSavedOutputs each need only
        /// macAddr and an interface number.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DownloadInterfaceEEPROM(string macAddr, int interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DownloadInterfaceProgram(string macAddr, int
        interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int DriveSavedOutputs(string macAddr, int interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int EventLogSize(int mode, ref int logSize);
        /// <summary>
        /// The changeover takes the number of cardholders as a plain int. Its ident form,
        /// RspExecuteDBChangeover, passes the same count.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ExecuteDBChangeover(string macAddr, int numberCardHolders);
        /// <summary>
        /// Returns two text buffers, each with its own size, plus eight ref ints. Each ref also
        /// sends its starting value to native code. RspGetCardholderStatus takes only uniqueID.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetCardholderStatus3(string macAddr, uint
        uniqueID, StringBuilder lastDate, int lastDateSize, StringBuilder
        lastTime, int lastTimeSize, ref int currentArea, ref int cardholderStatus, ref
        int violationType, ref int violationArea, ref int violationAction, ref int
        lastReaderGateway, ref int lastReaderInterface, ref int lastReaderAddress);
        /// <summary>
        /// Unlike AddModCardRecord2, cardSetID and noFormat are ref here, so they go in and can
        /// come back changed. It has six text buffers, each paired with its own size, and deleted
        /// exists only as an output of this call.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetCardRecord2(string macAddr, ref int cardSetID, ref
        int noFormat, StringBuilder cardNumber, int cardNumberSize, StringBuilder
        pin, int pinSize, ref int accessType, ref uint uniqueID, ref int accessGroup1,
        ref int accessGroup2, ref int accessGroup3, ref int accessGroup4, ref int
        accessGroup5, ref int accessGroup6, ref int accessGroup7, ref int accessGroup8,
        ref int extendedAccess, ref int passbackExempt, ref int pinCmds, StringBuilder
        startDate, int startDateSize, StringBuilder startTime, int startTimeSize,
        StringBuilder endDate, int endDateSize, StringBuilder endTime, int
        endTimeSize, ref uint escortID, ref int inElevGroup, ref int outElevGroup,
        ref int deleted, ref int pinExempt);
        /// <summary>
        /// Returns a list in one buffer. GetValidControllers has the same shape, while
        /// SetValidControllers sends a single string.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetConnectedControllers(StringBuilder arr, int
        arrSize);
        /// <summary>
        /// Has the same macAddr-plus-buffer shape as GetTZ.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetCurrentTimeZone(string macAddr, StringBuilder
        timeZone, int timeZoneSize);
        /// <summary>
        /// Fills fileData up to fileDataSize. The count read and an end marker come back through
        /// the two ref ints. SendData passes the matching values as plain ints.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetData(string macAddr, string controllerPathFile,
            StringBuilder fileData, int fileDataSize, ref int fileDataRead, ref int
        endOfData);
        /// <summary>
        /// Any version text fits only if versionSize stays within the builder's Capacity; for
        /// example, a 64-capacity builder pairs with 64.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetDLLVersion(StringBuilder version, int
        versionSize);
        /// <summary>
        /// Follows the same buffer rule as GetDLLVersion.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetEncryptionDLLVersion(StringBuilder version, int
        versionSize);
        /// <summary>
        /// Passes a pcPathFile path and no output buffer, so nothing returns to managed memory
        /// except the int result.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetErrorLog(string macAddr, string pcPathFile);
        /// <summary>
        /// GetFile and SendFile take the same three strings. RspGetFile and RspSendFile add only
        /// the ident.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetFile(string macAddr, string controllerPathFile,
            string pcPathFile);
        /// <summary>
        /// Reads perm into a buffer. SetFileStatus sends perm back as a plain string.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetFileStatus(string macAddr, string
        controllerPathFile, StringBuilder perm, int permSize);
        /// <summary>
        /// online comes back through a ref int, while status comes back as text.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetInputStatus3(string macAddr, int target, ref
        int online, StringBuilder status, int statusSize);
        /// <summary>
        /// Four limit buffers, each with its own size. SetLocalA2DLimits sends the same four as
        /// strings in the same order.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetLocalA2DLimits(string macAddr, int a2dNumber,
            StringBuilder upperHighLimit, int upperHighLimitSize, StringBuilder
        lowerHighLimit, int lowerHighLimitSize, StringBuilder upperLowLimit, int
        upperLowLimitSize, StringBuilder lowerLowLimit, int lowerLowLimitSize);
        /// <summary>
        /// GetLocalDebounce and SetLocalDebounce exchange iterations as an int for the given
        /// a2dNumber.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetLocalDebounce(string macAddr, int a2dNumber,
            ref int iterations);
        /// <summary>
        /// GetLocalRelayTimer and SetLocalRelayTimer exchange timerDuration as an int for the given
        /// relay.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetLocalRelayTimer(string macAddr, int relay, ref
        int timerDuration);
        /// <summary>
        /// No size argument is passed, so only the builder's Capacity bounds what native code
        /// receives. SetLogFilePath is the matching setter.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetLogFilePath(StringBuilder arr);
        /// <summary>
        /// GetLogicalInput and SetLogicalInput exchange value as an int for the given
        /// logicalNumber.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetLogicalInput(string macAddr, int logicalNumber,
            ref int value);
        /// <summary>
        /// NumberUnreadAlarms is the matching count declaration.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextAlarm(StringBuilder arr, int arrSize);
        /// <summary>
        /// NumberUnreadEvents is the matching count declaration.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextEvent(StringBuilder arr, int arrSize);

        /// <summary>
        /// Each GetNext* here pairs with a GetNumber* count declaration that reports through a ref
        /// int: CommandKeyData, HereIAm, KeyPadData, Lookups, Pin, Response and SmartCardData.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextCommandKeyData(StringBuilder arr, int arrSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextHereIAm(StringBuilder arr, int arrSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextKeyPadData(StringBuilder arr, int arrSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextLookup(StringBuilder arr, int arrSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextPin(StringBuilder arr, int arrSize);
        /// <summary>
        /// Uses a byte[] instead of a StringBuilder. Because byte is blittable, the array is pinned
        /// and native writes land directly in arr, so arrSize must not exceed arr.Length. ident
        /// comes back through a ref, and it has the same int type that every Rsp call takes first.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextResponse(ref int ident, byte[] arr, int
        arrSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNextSmartCardData(StringBuilder smartCardData,
            int smartCardDataSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberCommandKeyData(ref int
        numberCommandKeyData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberHereIAm(ref int numberHereIAm);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberKeyPadData(ref int numberKeyPadData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberLookups(ref int numberLookups);
        /// <summary>
        /// cardsUsed and totalCards both come back through refs.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberOfCards(string macAddr, ref int cardsUsed,
            ref int totalCards);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberPin(ref int numberLookups);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberResponse(ref int numberResponse);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetNumberSmartCardData(ref int
        numberSmartCardData);
        /// <summary>
        /// Reads the saved outputs as text. DriveSavedOutputs takes the same macAddr and
        /// interfaceNumber with no buffer.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetSavedOutputs(string macAddr, int interfaceNumber,
            StringBuilder savedOutputs, int savedOutputsSize);
        /// <summary>
        /// Two buffers with separate sizes. SetTimeDate sends the date and time back as strings in
        /// the same order.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetTimeDate(string macAddr, StringBuilder
        systemDate, int systemDateSize, StringBuilder systemTime, int systemTimeSize);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetTZ(string macAddr, StringBuilder systemTimeZone,
            int systemTimeZoneSize);
        /// <summary>
        /// Shares its shape with GetConnectedControllers.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int GetValidControllers(StringBuilder arr, int
        arrSize);
        /// <summary>
        /// Takes port, hWnd and hInst as plain ints.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int Initialization(int port, int hWnd, int hInst);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int NumberUnreadAlarms(ref int num);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int NumberUnreadEvents(ref int num);
        /// <summary>
        /// ReadA2D_2 returns the reading as text. RspReadA2D_2 takes the same target and a2dNumber
        /// but no buffer.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ReadA2D_2(string macAddr, int target, int
        a2dNumber, StringBuilder a2dValue, int a2dValueSize);
        /// <summary>
        /// address travels as a string and bytes as an int. The result buffer has its own
        /// memoryDataSize, separate from bytes.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ReadInterfaceMemory(string macAddr, int
        interfaceNumber, int memoryType, string address, int bytes, StringBuilder
        memoryData, int memoryDataSize);
        /// <summary>
        /// RebootBoard2 addresses a target int. RspRebootBoard2 takes the same target after the
        /// ident.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RebootBoard2(string macAddr, int target);
        /// <summary>
        /// Sends lookupData as a string. RspRecheckLookupCard takes the same string after the
        /// ident.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RecheckLookupCard(string macAddr, string
        lookupData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RecvWaitTime(int mode, ref int wtime);
        /// <summary>
        /// Passes uniqueID as uint, like the card record calls.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RequestPin(string macAddr, int interfaceNumber,
            int readerAddress, uint uniqueID);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ResetAllCardholderStatus(string macAddr);
        /// <summary>
        /// ResetDLL and Shutdown take no arguments.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ResetDLL();
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ResetDLLTime(int mode, ref int rtime);
        /// <summary>
        /// Clears a single cardholder chosen by uniqueID. ResetAllCardholderStatus takes only
        /// macAddr.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ResetOneCardholderStatus(string macAddr, uint uniqueID);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int ResetThread(string macAddr);
        /// <summary>
        /// RestartTask and StopTask take the same task int.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RestartTask(string macAddr, int task);
        /// <summary>
        /// Rsp declarations repeat a plain call's parameters after a leading int ident. Here that
        /// makes 27 positional arguments, and the order must match AddModCardRecord2 exactly.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspAddModCardRecord2(int ident, string macAddr,
            int cardSetID, int noFormat, string cardNumber, string pin, int accessType, uint
        uniqueID, int accessGroup1, int accessGroup2, int accessGroup3, int
        accessGroup4, int accessGroup5, int accessGroup6, int accessGroup7, int
        accessGroup8, int extendedAccess, int passbackExempt, int pinCmds, string
        startDate, string startTime, string EndDate, string EndTime, uint
        escortID, int inElevGroup, int outElevGroup, int pinExempt);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspCmdOutputFunction2(int ident, string macAddr,
            int target, int functionCode, int state);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspContactController(int ident, string ipaddr, int
        port);
        /// <summary>
        /// Takes no buffer, unlike ControllerInfo, so this call returns only its int status.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspControllerInfo(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspDeleteCardRecord(int ident, string macAddr,
            int cardSetID, int noFormat, string cardNumber, string pin);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspDiscoverInterfaces(int ident, string macAddr,
            int chain);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspDownloadInterfaceEEPROM(int ident, string
        macAddr, int interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspDownloadInterfaceProgram(int ident, string
        macAddr, int interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspDriveSavedOutputs(int ident, string macAddr,
            int interfaceNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspExecuteDBChangeover(int ident, string macAddr,
            int numberCardHolders);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetCardholderStatus(int ident, string macAddr,
            uint uniqueID);
        /// <summary>
        /// cardSetID and noFormat are by value here. cardNumber and pin are StringBuilders with no
        /// size arguments, and StringBuilder marshals in and out by default. Their text goes to
        /// native code, anything written comes back, and only Capacity bounds the buffer.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetCardRecord2(int ident, string macAddr, int
        cardSetID, int noFormat, StringBuilder cardNumber, StringBuilder pin);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetCurrentTimeZone(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetData(int ident, string macAddr, string
        controllerPathFile);
        /// <summary>
        /// Same parameters as RspGetData, with a different export.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetDataFilename(int ident, string macAddr,
            string controllerPathFile);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetErrorLog(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetFile(int ident, string macAddr, string
        controllerPathFile, string pcPathFile);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetFileStatus(int ident, string macAddr, string
        controllerPathFile);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetInputStatus2(int ident, string macAddr, int
        target);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetLocalA2DLimits(int ident, string macAddr,
            int a2dNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetLocalDebounce(int ident, string macAddr, int
        a2dNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetLocalRelayTimer(int ident, string macAddr,
            int relay);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetLogicalInput(int ident, string macAddr,
            int logicalNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetNumberOfCards(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetSavedOutputs(int ident, string macAddr,
            int interfaceNumber);
        /// <summary>
        /// Like most Rsp getters, it takes no output buffer, unlike GetTimeDate.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetTimeDate(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspGetTZ(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspReadA2D_2(int ident, string macAddr, int
        target, int a2dNumber);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspReadInterfaceMemory(int ident, string macAddr,
            int interfaceNumber, int memoryType, string address, int bytes);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspRebootBoard2(int ident, string macAddr, int
        target);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspRecheckLookupCard(int ident, string macAddr,
            string lookupData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspRequestPin(int ident, string macAddr, int
        interfaceNumber, int readerAddress, uint uniqueID);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspResetAllCardholderStatus(int ident, string
        macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspResetOneCardholderStatus(int ident, string
        macAddr, uint uniqueID);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspResetThread(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspRestartTask(int ident, string macAddr, int task);
        /// <summary>
        /// fileDataSize is the caller's own figure. After ANSI conversion, the byte count equals
        /// the string length only in single-byte code pages.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSendData(int ident, string macAddr, string
        controllerPathFile, string fileData, int fileDataSize, int endOfData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSendDataFilename(int ident, string macAddr,
            string controllerPathFile);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSendFile(int ident, string macAddr, string
        controllerPathFile, string pcPathFile);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetFileStatus(int ident, string macAddr, string
        controllerPathFile, string perm);
        /// <summary>
        /// The id travels as a string. SetHardwareID takes the same interfaceNumber and id without
        /// the ident.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetHardwareID(int ident, string macAddr, int
        interfaceNumber, string id);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetLocalA2DLimits(int ident, string macAddr,
            int a2dNumber, string upperHighLimit, string lowerHighLimit, string
        upperLowLimit, string lowerLowLimit);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetLocalDebounce(int ident, string macAddr,
            int a2dNumber, int iterations);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetLocalRelayTimer(int ident, string macAddr,
            int relay, int timerDuration);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetLogicalInput(int ident, string macAddr, int
        logicalNumber, int value);
        /// <summary>
        /// The lowercase ".dll" here and on SetPassword names the same module as "VertX.DLL", since
        /// Windows resolves library names without regard to case.
        /// </summary>
        [DllImportAttribute("VertX.dll", CharSet = CharSet.Ansi)]
        internal static extern int RspSetPassword(int ident, string macAddr, string
        username, string password);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetTimeDate(int ident, string macAddr, string
        systemDate, string systemTime);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSetTZ(int ident, string macAddr, string
        systemTimeZone);
        /// <summary>
        /// RspSmartCardRawMode and RspSmartCardCommandMode have identical parameters and differ
        /// only in the export called.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSmartCardRawMode(int ident, string macAddr,
            int deviceAddress, string cmdString);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspSmartCardCommandMode(int ident, string macAddr,
            int deviceAddress, string cmdString);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspStopTask(int ident, string macAddr, int task);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUndeleteCardRecord(int ident, string macAddr,
            int cardSetID, int noFormat, string cardNumber, string pin);
        /// <summary>
        /// The mode int precedes the four record-key fields, as in UpdateCardRecord.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUpdateCardRecord(int ident, string macAddr, int
        mode, int cardSetID, int noFormat, string cardNumber, string pin);
        /// <summary>
        /// Rsp forms of the upload family follow, each matching a plain Upload* call with the ident
        /// added.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadAllMsgs(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadAllMsgsByClassCode(int ident, string
        macAddr, int classCode);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadAllMsgsByPriority(int ident, string
        macAddr, int priority);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadCurrentMsgs(int ident, string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadCurrentMsgsByClassCode(int ident, string
        macAddr, int classCode);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadCurrentMsgsByPriority(int ident, string
        macAddr, int priority);
        /// <summary>
        /// startMsgID and endMsgID bound a range of message IDs as plain ints.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspUploadMsgsByMsgID(int ident, string macAddr,
            int startMsgID, int endMsgID);
        /// <summary>
        /// bool marshals by default as a 4-byte Win32 BOOL, so native code sees 0 for false and
        /// nonzero for true.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int RspWriteEEPROM(int ident, string macAddr, int
        interfaceNumber, string address, int bytes, string memoryData, bool
        bIsLastWrite);
        /// <summary>
        /// Takes the data as a string with an explicit fileDataSize and an int endOfData. The ANSI
        /// byte-count note for RspSendData applies here too.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SendData(string macAddr, string controllerPathFile,
            string fileData, int fileDataSize, int endOfData);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SendFile(string macAddr, string controllerPathFile,
            string pcPathFile);
        /// <summary>
        /// The marshaller builds a native function pointer tied to the delegate's lifetime. The
        /// caller must keep a reference to the delegate for as long as the library may call it. For
        /// example, an inline lambda has no managed reference left after this returns, so the
        /// garbage collector can reclaim it while native code still holds the pointer. Store the
        /// delegate in a field.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetAlarmCallback(AlarmCallback alarmFunc);
        /// <summary>
        /// The same keep-alive rule applies to the connected-controller delegate.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetConnectedControllersCallback(ConnectedControllerCallback eventFunc);
        /// <summary>
        /// The same keep-alive rule applies to the disconnected-controller delegate.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetDisconnectedControllersCallback(DisconnectedControllerCallback eventFunc);
        /// <summary>
        /// The same keep-alive rule applies to the event delegate.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetEventCallback(EventCallback eventFunc);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetFileStatus(string macAddr, string
        controllerPathFile, string perm);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetHardwareID(string macAddr, int interfaceNumber,
            string id);
        /// <summary>
        /// The same keep-alive rule applies to the HereIAm delegate.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetHereIAmCallback(HereIAmCallback hereIAmFunc);
        /// <summary>
        /// Sends the four limits as strings in the same order in which GetLocalA2DLimits returns
        /// them.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetLocalA2DLimits(string macAddr, int a2dNumber,
            string upperHighLimit, string lowerHighLimit, string upperLowLimit, string
        lowerLowLimit);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetLocalDebounce(string macAddr, int a2dNumber,
            int iterations);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetLocalRelayTimer(string macAddr, int relay, int
        timerDuration);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetLogFilePath(string logFilePath);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetLogicalInput(string macAddr, int logicalNumber,
            int value);
        /// <summary>
        /// Uses the lowercase name that RspSetPassword also uses. username and password go out as
        /// ANSI strings.
        /// </summary>
        [DllImportAttribute("VertX.dll", CharSet = CharSet.Ansi)]
        internal static extern int SetPassword(string macAddr, string username,
            string password);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetTimeDate(string macAddr, string systemDate,
            string systemTime);
        /// <summary>
        /// The setter counterpart to GetTZ, sending the zone as a string.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetTZ(string macAddr, string systemTimeZone);
        /// <summary>
        /// Sends the whole list as one string, whereas GetValidControllers returns it in a sized
        /// buffer.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int SetValidControllers(string arr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int Shutdown();
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int StopTask(string macAddr, int task);
        /// <summary>
        /// Takes only macAddr. RspResetThread and RspResetOneCardholderStatus are the nearest ident
        /// forms with the same macAddr-only leading shape.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int Terminate(string macAddr);
        /// <summary>
        /// mode comes before the record key, matching RspUpdateCardRecord after its ident.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UpdateCardRecord(string macAddr, int mode, int
        cardSetID, int noFormat, string cardNumber, string pin);
        /// <summary>
        /// Takes the same five parameters in the same order as DeleteCardRecord.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UndeleteCardRecord(string macAddr, int cardSetID,
            int noFormat, string cardNumber, string pin);
        /// <summary>
        /// The upload family has seven plain forms: all messages, all by classCode, all by
        /// priority, current messages, current by classCode, current by priority, and a message ID
        /// range.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadAllMsgs(string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadAllMsgsByClassCode(string macAddr, int
        classCode);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadAllMsgsByPriority(string macAddr, int
        priority);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadCurrentMsgs(string macAddr);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadCurrentMsgsByClassCode(string macAddr, int
        classCode);
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadCurrentMsgsByPriority(string macAddr, int
        priority);
        /// <summary>
        /// The range is given as two ints, startMsgID and endMsgID.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int UploadMsgsByMsgID(string macAddr, int startMsgID,
            int endMsgID);
        /// <summary>
        /// bIsLastWrite marshals as a 4-byte BOOL, as in RspWriteEEPROM. address and memoryData are
        /// strings, while bytes is an int.
        /// </summary>
        [DllImportAttribute("VertX.DLL", CharSet = CharSet.Ansi)]
        internal static extern int WriteEEPROM(string macAddr, int interfaceNumber,
            string address, int bytes, string memoryData, bool bIsLastWrite);
    }
}
