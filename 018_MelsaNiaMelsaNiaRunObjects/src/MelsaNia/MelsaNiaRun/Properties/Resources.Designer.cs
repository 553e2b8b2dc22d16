namespace MelsaNia.MelsaNiaRun.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelsaNia.MelsaNiaRun.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AccessAllowedForAllCards {
            get {
                return ResourceManager.GetString("AccessAllowedForAllCards", resourceCulture);
            }
        }

        internal static string AccessCode {
            get {
                return ResourceManager.GetString("AccessCode", resourceCulture);
            }
        }

        internal static string AccessInEventCode1 {
            get {
                return ResourceManager.GetString("AccessInEventCode1", resourceCulture);
            }
        }

        internal static string AccessInEventCode10 {
            get {
                return ResourceManager.GetString("AccessInEventCode10", resourceCulture);
            }
        }

        internal static string AccessInEventCode11 {
            get {
                return ResourceManager.GetString("AccessInEventCode11", resourceCulture);
            }
        }

        internal static string AccessInEventCode12 {
            get {
                return ResourceManager.GetString("AccessInEventCode12", resourceCulture);
            }
        }

        internal static string AccessInEventCode2 {
            get {
                return ResourceManager.GetString("AccessInEventCode2", resourceCulture);
            }
        }

        internal static string AccessInEventCode254 {
            get {
                return ResourceManager.GetString("AccessInEventCode254", resourceCulture);
            }
        }

        internal static string AccessInEventCode5 {
            get {
                return ResourceManager.GetString("AccessInEventCode5", resourceCulture);
            }
        }

        internal static string AccessInEventCode6 {
            get {
                return ResourceManager.GetString("AccessInEventCode6", resourceCulture);
            }
        }

        internal static string AccessInEventCode9 {
            get {
                return ResourceManager.GetString("AccessInEventCode9", resourceCulture);
            }
        }

        internal static string AccessLevelUpdate {
            get {
                return ResourceManager.GetString("AccessLevelUpdate", resourceCulture);
            }
        }

        internal static string AccessStateAccessCodeNotAllowed {
            get {
                return ResourceManager.GetString("AccessStateAccessCodeNotAllowed", resourceCulture);
            }
        }

        internal static string AccessStateAccessDeniedNoPin {
            get {
                return ResourceManager.GetString("AccessStateAccessDeniedNoPin", resourceCulture);
            }
        }

        internal static string AccessStateAntipassback {
            get {
                return ResourceManager.GetString("AccessStateAntipassback", resourceCulture);
            }
        }

        internal static string AccessStateCardExpired {
            get {
                return ResourceManager.GetString("AccessStateCardExpired", resourceCulture);
            }
        }

        internal static string AccessStateDateHasNotCome {
            get {
                return ResourceManager.GetString("AccessStateDateHasNotCome", resourceCulture);
            }
        }

        internal static string AccessStateGeneralAccessLevel {
            get {
                return ResourceManager.GetString("AccessStateGeneralAccessLevel", resourceCulture);
            }
        }

        internal static string AccessStateHoliday {
            get {
                return ResourceManager.GetString("AccessStateHoliday", resourceCulture);
            }
        }

        internal static string AccessStateNeverLevel {
            get {
                return ResourceManager.GetString("AccessStateNeverLevel", resourceCulture);
            }
        }

        internal static string AccessStateSuspiciousBehavior {
            get {
                return ResourceManager.GetString("AccessStateSuspiciousBehavior", resourceCulture);
            }
        }

        internal static string AccessStateUnknownReason {
            get {
                return ResourceManager.GetString("AccessStateUnknownReason", resourceCulture);
            }
        }

        internal static string AccessStateUserBlocked {
            get {
                return ResourceManager.GetString("AccessStateUserBlocked", resourceCulture);
            }
        }

        internal static string AccessStateWrongAccessPoint {
            get {
                return ResourceManager.GetString("AccessStateWrongAccessPoint", resourceCulture);
            }
        }

        internal static string AccessStateWrongLevel {
            get {
                return ResourceManager.GetString("AccessStateWrongLevel", resourceCulture);
            }
        }

        internal static string AccessStateWrongTimezone {
            get {
                return ResourceManager.GetString("AccessStateWrongTimezone", resourceCulture);
            }
        }

        internal static string BadResponseForCommand {
            get {
                return ResourceManager.GetString("BadResponseForCommand", resourceCulture);
            }
        }

        internal static string BatchActionAdded {
            get {
                return ResourceManager.GetString("BatchActionAdded", resourceCulture);
            }
        }

        internal static string BatchActionCleared {
            get {
                return ResourceManager.GetString("BatchActionCleared", resourceCulture);
            }
        }

        internal static string BootloaderFrameLength {
            get {
                return ResourceManager.GetString("BootloaderFrameLength", resourceCulture);
            }
        }

        internal static string BootloaderVersionRequest {
            get {
                return ResourceManager.GetString("BootloaderVersionRequest", resourceCulture);
            }
        }

        internal static string BreakingUpdateNoProgress {
            get {
                return ResourceManager.GetString("BreakingUpdateNoProgress", resourceCulture);
            }
        }

        internal static string ByCard {
            get {
                return ResourceManager.GetString("ByCard", resourceCulture);
            }
        }

        internal static string ByUpdater {
            get {
                return ResourceManager.GetString("ByUpdater", resourceCulture);
            }
        }

        internal static string CannotAllocateLocalPort {
            get {
                return ResourceManager.GetString("CannotAllocateLocalPort", resourceCulture);
            }
        }

        internal static string CannotOpenHexFile {
            get {
                return ResourceManager.GetString("CannotOpenHexFile", resourceCulture);
            }
        }

        internal static string CantFlashMemoryClearing {
            get {
                return ResourceManager.GetString("CantFlashMemoryClearing", resourceCulture);
            }
        }

        internal static string CardDuplicate {
            get {
                return ResourceManager.GetString("CardDuplicate", resourceCulture);
            }
        }

        internal static string ChangeHolidays {
            get {
                return ResourceManager.GetString("ChangeHolidays", resourceCulture);
            }
        }

        internal static string ChangeLevel {
            get {
                return ResourceManager.GetString("ChangeLevel", resourceCulture);
            }
        }

        internal static string ChangeTimezone {
            get {
                return ResourceManager.GetString("ChangeTimezone", resourceCulture);
            }
        }

        internal static string ChangeUser {
            get {
                return ResourceManager.GetString("ChangeUser", resourceCulture);
            }
        }

        internal static string CleaningFlashMemory {
            get {
                return ResourceManager.GetString("CleaningFlashMemory", resourceCulture);
            }
        }

        internal static string CleaningNotAllowed {
            get {
                return ResourceManager.GetString("CleaningNotAllowed", resourceCulture);
            }
        }

        internal static string ComPortCannotBeOpened {
            get {
                return ResourceManager.GetString("ComPortCannotBeOpened", resourceCulture);
            }
        }

        internal static string ConfigurationExists {
            get {
                return ResourceManager.GetString("ConfigurationExists", resourceCulture);
            }
        }

        internal static string ConnectionFaild {
            get {
                return ResourceManager.GetString("ConnectionFaild", resourceCulture);
            }
        }

        internal static string ConnectionSecured {
            get {
                return ResourceManager.GetString("ConnectionSecured", resourceCulture);
            }
        }

        internal static string ContrReadyToUpdateReaders {
            get {
                return ResourceManager.GetString("ContrReadyToUpdateReaders", resourceCulture);
            }
        }

        internal static string CreateLevel {
            get {
                return ResourceManager.GetString("CreateLevel", resourceCulture);
            }
        }

        internal static string CreateTimezone {
            get {
                return ResourceManager.GetString("CreateTimezone", resourceCulture);
            }
        }

        internal static string CreateUser {
            get {
                return ResourceManager.GetString("CreateUser", resourceCulture);
            }
        }

        internal static string DBConnectedUpdating {
            get {
                return ResourceManager.GetString("DBConnectedUpdating", resourceCulture);
            }
        }

        internal static string DisconnectToChangeDebugLevel {
            get {
                return ResourceManager.GetString("DisconnectToChangeDebugLevel", resourceCulture);
            }
        }

        internal static string DisconnectToConnectWithoutSSH {
            get {
                return ResourceManager.GetString("DisconnectToConnectWithoutSSH", resourceCulture);
            }
        }

        internal static string DisconnectToConnectWithSSH {
            get {
                return ResourceManager.GetString("DisconnectToConnectWithSSH", resourceCulture);
            }
        }

        internal static string DonePing {
            get {
                return ResourceManager.GetString("DonePing", resourceCulture);
            }
        }

        internal static string EmptySshPrivateKey {
            get {
                return ResourceManager.GetString("EmptySshPrivateKey", resourceCulture);
            }
        }

        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }

        internal static string EVENT8054_0 {
            get {
                return ResourceManager.GetString("EVENT8054_0", resourceCulture);
            }
        }

        internal static string EVENT8054_1 {
            get {
                return ResourceManager.GetString("EVENT8054_1", resourceCulture);
            }
        }

        internal static string EVENT8054_2 {
            get {
                return ResourceManager.GetString("EVENT8054_2", resourceCulture);
            }
        }

        internal static string EVENT8054_3 {
            get {
                return ResourceManager.GetString("EVENT8054_3", resourceCulture);
            }
        }

        internal static string EVENT8054_4 {
            get {
                return ResourceManager.GetString("EVENT8054_4", resourceCulture);
            }
        }

        internal static string EVENT8054_5 {
            get {
                return ResourceManager.GetString("EVENT8054_5", resourceCulture);
            }
        }

        internal static string EVENT8054_6 {
            get {
                return ResourceManager.GetString("EVENT8054_6", resourceCulture);
            }
        }

        internal static string EVENT8054_7 {
            get {
                return ResourceManager.GetString("EVENT8054_7", resourceCulture);
            }
        }

        internal static string EVENT8059_2 {
            get {
                return ResourceManager.GetString("EVENT8059_2", resourceCulture);
            }
        }

        internal static string EVENT8059_3 {
            get {
                return ResourceManager.GetString("EVENT8059_3", resourceCulture);
            }
        }

        internal static string EVENT8059_4 {
            get {
                return ResourceManager.GetString("EVENT8059_4", resourceCulture);
            }
        }

        internal static string EVENT8059_5 {
            get {
                return ResourceManager.GetString("EVENT8059_5", resourceCulture);
            }
        }

        internal static string EVENT8059_6 {
            get {
                return ResourceManager.GetString("EVENT8059_6", resourceCulture);
            }
        }

        internal static string EVENT8059_7 {
            get {
                return ResourceManager.GetString("EVENT8059_7", resourceCulture);
            }
        }

        internal static string EVENT8059_8 {
            get {
                return ResourceManager.GetString("EVENT8059_8", resourceCulture);
            }
        }

        internal static string EVENT8059_9 {
            get {
                return ResourceManager.GetString("EVENT8059_9", resourceCulture);
            }
        }

        internal static string EVENT8077_1 {
            get {
                return ResourceManager.GetString("EVENT8077_1", resourceCulture);
            }
        }

        internal static string EVENT8077_10 {
            get {
                return ResourceManager.GetString("EVENT8077_10", resourceCulture);
            }
        }

        internal static string EVENT8077_2 {
            get {
                return ResourceManager.GetString("EVENT8077_2", resourceCulture);
            }
        }

        internal static string EVENT8077_3 {
            get {
                return ResourceManager.GetString("EVENT8077_3", resourceCulture);
            }
        }

        internal static string EVENT8077_4 {
            get {
                return ResourceManager.GetString("EVENT8077_4", resourceCulture);
            }
        }

        internal static string EVENT8077_5 {
            get {
                return ResourceManager.GetString("EVENT8077_5", resourceCulture);
            }
        }

        internal static string EVENT8077_6 {
            get {
                return ResourceManager.GetString("EVENT8077_6", resourceCulture);
            }
        }

        internal static string EVENT8077_7 {
            get {
                return ResourceManager.GetString("EVENT8077_7", resourceCulture);
            }
        }

        internal static string EVENT8077_8 {
            get {
                return ResourceManager.GetString("EVENT8077_8", resourceCulture);
            }
        }

        internal static string EVENT8077_9 {
            get {
                return ResourceManager.GetString("EVENT8077_9", resourceCulture);
            }
        }

        internal static string EventFromUnknownObject {
            get {
                return ResourceManager.GetString("EventFromUnknownObject", resourceCulture);
            }
        }

        internal static string FaildedFlashMemoryClearing {
            get {
                return ResourceManager.GetString("FaildedFlashMemoryClearing", resourceCulture);
            }
        }

        internal static string FaildSSHConnection {
            get {
                return ResourceManager.GetString("FaildSSHConnection", resourceCulture);
            }
        }

        internal static string FaildToReadFwVersion {
            get {
                return ResourceManager.GetString("FaildToReadFwVersion", resourceCulture);
            }
        }

        internal static string FailedToCheckReaderFirmwareUpdatingProgress {
            get {
                return ResourceManager.GetString("FailedToCheckReaderFirmwareUpdatingProgress", resourceCulture);
            }
        }

        internal static string FailedToConvertKeysInReader {
            get {
                return ResourceManager.GetString("FailedToConvertKeysInReader", resourceCulture);
            }
        }

        internal static string FailedToMoveHex {
            get {
                return ResourceManager.GetString("FailedToMoveHex", resourceCulture);
            }
        }

        internal static string FailedToStartReaderFirmwareUpdating {
            get {
                return ResourceManager.GetString("FailedToStartReaderFirmwareUpdating", resourceCulture);
            }
        }

        internal static string FailedToWriteToReaderMemory {
            get {
                return ResourceManager.GetString("FailedToWriteToReaderMemory", resourceCulture);
            }
        }

        internal static string FailReadDescription {
            get {
                return ResourceManager.GetString("FailReadDescription", resourceCulture);
            }
        }

        internal static string FailReadReaderFw {
            get {
                return ResourceManager.GetString("FailReadReaderFw", resourceCulture);
            }
        }

        internal static string FailSyncId {
            get {
                return ResourceManager.GetString("FailSyncId", resourceCulture);
            }
        }

        internal static string FailSyncLevelIds {
            get {
                return ResourceManager.GetString("FailSyncLevelIds", resourceCulture);
            }
        }

        internal static string FailSyncTimezoneIds {
            get {
                return ResourceManager.GetString("FailSyncTimezoneIds", resourceCulture);
            }
        }

        internal static string FailSyncUserIds {
            get {
                return ResourceManager.GetString("FailSyncUserIds", resourceCulture);
            }
        }

        internal static string FailToConnectTcp {
            get {
                return ResourceManager.GetString("FailToConnectTcp", resourceCulture);
            }
        }

        internal static string FailToConnectToDatabase {
            get {
                return ResourceManager.GetString("FailToConnectToDatabase", resourceCulture);
            }
        }

        internal static string FailUpdatePerson {
            get {
                return ResourceManager.GetString("FailUpdatePerson", resourceCulture);
            }
        }

        internal static string FailUpdateTime {
            get {
                return ResourceManager.GetString("FailUpdateTime", resourceCulture);
            }
        }

        internal static string FileUploadedSuccessfully {
            get {
                return ResourceManager.GetString("FileUploadedSuccessfully", resourceCulture);
            }
        }

        internal static string FirmwareUpdate {
            get {
                return ResourceManager.GetString("FirmwareUpdate", resourceCulture);
            }
        }

        internal static string FirmwareUpdateMsg {
            get {
                return ResourceManager.GetString("FirmwareUpdateMsg", resourceCulture);
            }
        }

        internal static string FlashMemoryCleared {
            get {
                return ResourceManager.GetString("FlashMemoryCleared", resourceCulture);
            }
        }

        internal static string HexFileCannotBeOpened {
            get {
                return ResourceManager.GetString("HexFileCannotBeOpened", resourceCulture);
            }
        }

        internal static string HexFileReadingError {
            get {
                return ResourceManager.GetString("HexFileReadingError", resourceCulture);
            }
        }

        internal static string HolidaySupport {
            get {
                return ResourceManager.GetString("HolidaySupport", resourceCulture);
            }
        }

        internal static string InfoAppVersion {
            get {
                return ResourceManager.GetString("InfoAppVersion", resourceCulture);
            }
        }

        internal static string InfoFw {
            get {
                return ResourceManager.GetString("InfoFw", resourceCulture);
            }
        }

        internal static string InfoFwIo16 {
            get {
                return ResourceManager.GetString("InfoFwIo16", resourceCulture);
            }
        }

        internal static string InfoFwReader {
            get {
                return ResourceManager.GetString("InfoFwReader", resourceCulture);
            }
        }

        internal static string InfoSN {
            get {
                return ResourceManager.GetString("InfoSN", resourceCulture);
            }
        }

        internal static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }

        internal static string InvalidArgumentsList {
            get {
                return ResourceManager.GetString("InvalidArgumentsList", resourceCulture);
            }
        }

        internal static string InvalidFrameLength {
            get {
                return ResourceManager.GetString("InvalidFrameLength", resourceCulture);
            }
        }

        internal static string Io16IsDisconnected {
            get {
                return ResourceManager.GetString("Io16IsDisconnected", resourceCulture);
            }
        }

        internal static string KeysConvertionInReaderSuccessfull {
            get {
                return ResourceManager.GetString("KeysConvertionInReaderSuccessfull", resourceCulture);
            }
        }

        internal static string LinkLost {
            get {
                return ResourceManager.GetString("LinkLost", resourceCulture);
            }
        }

        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }

        internal static string MemoryCleaning {
            get {
                return ResourceManager.GetString("MemoryCleaning", resourceCulture);
            }
        }

        internal static string MissingClientBootloaderApk {
            get {
                return ResourceManager.GetString("MissingClientBootloaderApk", resourceCulture);
            }
        }

        internal static string MissingControllerSettings {
            get {
                return ResourceManager.GetString("MissingControllerSettings", resourceCulture);
            }
        }

        internal static string MissingHexFile {
            get {
                return ResourceManager.GetString("MissingHexFile", resourceCulture);
            }
        }

        internal static string MissingUpdateFile {
            get {
                return ResourceManager.GetString("MissingUpdateFile", resourceCulture);
            }
        }

        internal static string MovingHexToFlash {
            get {
                return ResourceManager.GetString("MovingHexToFlash", resourceCulture);
            }
        }

        internal static string MovingHexToFlashMemory {
            get {
                return ResourceManager.GetString("MovingHexToFlashMemory", resourceCulture);
            }
        }

        internal static string NoAnswerForBootloaderVersionReceived {
            get {
                return ResourceManager.GetString("NoAnswerForBootloaderVersionReceived", resourceCulture);
            }
        }

        internal static string NoConnectedReader {
            get {
                return ResourceManager.GetString("NoConnectedReader", resourceCulture);
            }
        }

        internal static string Cyrovex {
            get {
                return ResourceManager.GetString("Cyrovex", resourceCulture);
            }
        }

        internal static string NoEmailAdress {
            get {
                return ResourceManager.GetString("NoEmailAdress", resourceCulture);
            }
        }

        internal static string NoPacketsReaded {
            get {
                return ResourceManager.GetString("NoPacketsReaded", resourceCulture);
            }
        }

        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }

        internal static string NoReaderResponse {
            get {
                return ResourceManager.GetString("NoReaderResponse", resourceCulture);
            }
        }

        internal static string NoReaderResponseUpdateInterrupted {
            get {
                return ResourceManager.GetString("NoReaderResponseUpdateInterrupted", resourceCulture);
            }
        }

        internal static string NoResponseForCommand {
            get {
                return ResourceManager.GetString("NoResponseForCommand", resourceCulture);
            }
        }

        internal static string NoRightsToDisarm {
            get {
                return ResourceManager.GetString("NoRightsToDisarm", resourceCulture);
            }
        }

        internal static string NothingWriting {
            get {
                return ResourceManager.GetString("NothingWriting", resourceCulture);
            }
        }

        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon notifyIcon_Icon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string NotProductionMode {
            get {
                return ResourceManager.GetString("NotProductionMode", resourceCulture);
            }
        }

        internal static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }

        internal static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }

        internal static string OnDemand {
            get {
                return ResourceManager.GetString("OnDemand", resourceCulture);
            }
        }

        internal static string OverwriteAccounts {
            get {
                return ResourceManager.GetString("OverwriteAccounts", resourceCulture);
            }
        }

        internal static string PcInfo {
            get {
                return ResourceManager.GetString("PcInfo", resourceCulture);
            }
        }

        internal static string PcTime {
            get {
                return ResourceManager.GetString("PcTime", resourceCulture);
            }
        }

        internal static string PcUpTime {
            get {
                return ResourceManager.GetString("PcUpTime", resourceCulture);
            }
        }

        internal static string PersonCreate {
            get {
                return ResourceManager.GetString("PersonCreate", resourceCulture);
            }
        }

        internal static string PersonRemove {
            get {
                return ResourceManager.GetString("PersonRemove", resourceCulture);
            }
        }

        internal static string PersonUpdate {
            get {
                return ResourceManager.GetString("PersonUpdate", resourceCulture);
            }
        }

        internal static string PingFail {
            get {
                return ResourceManager.GetString("PingFail", resourceCulture);
            }
        }

        internal static string PingStatistics {
            get {
                return ResourceManager.GetString("PingStatistics", resourceCulture);
            }
        }

        internal static string PortBusy {
            get {
                return ResourceManager.GetString("PortBusy", resourceCulture);
            }
        }

        internal static string PortClosed {
            get {
                return ResourceManager.GetString("PortClosed", resourceCulture);
            }
        }

        internal static string PortOpen {
            get {
                return ResourceManager.GetString("PortOpen", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR {
            get {
                return ResourceManager.GetString("RCGIF_ERROR", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR1 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR1", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR2 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR2", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR3 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR3", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR4 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR4", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR5 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR5", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR50 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR50", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR51 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR51", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR52 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR52", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR53 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR53", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR54 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR54", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR55 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR55", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR56 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR56", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR57 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR57", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR58 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR58", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR6 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR6", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR7 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR7", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR8 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR8", resourceCulture);
            }
        }

        internal static string RCGIF_ERROR9 {
            get {
                return ResourceManager.GetString("RCGIF_ERROR9", resourceCulture);
            }
        }

        internal static string RCGIF_FrontSide {
            get {
                return ResourceManager.GetString("RCGIF_FrontSide", resourceCulture);
            }
        }

        internal static string RCGIF_RearSide {
            get {
                return ResourceManager.GetString("RCGIF_RearSide", resourceCulture);
            }
        }

        internal static string RCGIF_Undefined {
            get {
                return ResourceManager.GetString("RCGIF_Undefined", resourceCulture);
            }
        }

        internal static string ReactFromUnknownController {
            get {
                return ResourceManager.GetString("ReactFromUnknownController", resourceCulture);
            }
        }

        internal static string Reader {
            get {
                return ResourceManager.GetString("Reader", resourceCulture);
            }
        }

        internal static string ReaderIsDisconnected {
            get {
                return ResourceManager.GetString("ReaderIsDisconnected", resourceCulture);
            }
        }

        internal static string ReaderNotUpdatedProperly {
            get {
                return ResourceManager.GetString("ReaderNotUpdatedProperly", resourceCulture);
            }
        }

        internal static string ReaderReset {
            get {
                return ResourceManager.GetString("ReaderReset", resourceCulture);
            }
        }

        internal static string ReaderUpdateAborted {
            get {
                return ResourceManager.GetString("ReaderUpdateAborted", resourceCulture);
            }
        }

        internal static string ReaderUpdateFinished {
            get {
                return ResourceManager.GetString("ReaderUpdateFinished", resourceCulture);
            }
        }

        internal static string Reason {
            get {
                return ResourceManager.GetString("Reason", resourceCulture);
            }
        }

        internal static string RemoveLevel {
            get {
                return ResourceManager.GetString("RemoveLevel", resourceCulture);
            }
        }

        internal static string RemoveTimezone {
            get {
                return ResourceManager.GetString("RemoveTimezone", resourceCulture);
            }
        }

        internal static string RemoveUser {
            get {
                return ResourceManager.GetString("RemoveUser", resourceCulture);
            }
        }

        internal static string RepeatedRequestCancelled {
            get {
                return ResourceManager.GetString("RepeatedRequestCancelled", resourceCulture);
            }
        }

        internal static string RestartControllerManually {
            get {
                return ResourceManager.GetString("RestartControllerManually", resourceCulture);
            }
        }

        internal static string RightsSyncDisabled {
            get {
                return ResourceManager.GetString("RightsSyncDisabled", resourceCulture);
            }
        }

        internal static string RightsSyncEnabled {
            get {
                return ResourceManager.GetString("RightsSyncEnabled", resourceCulture);
            }
        }

        internal static string ScriptFatalErrorParam0Format {
            get {
                return ResourceManager.GetString("ScriptFatalErrorParam0Format", resourceCulture);
            }
        }

        internal static string SendDeleteMessage {
            get {
                return ResourceManager.GetString("SendDeleteMessage", resourceCulture);
            }
        }

        internal static string SendMessage {
            get {
                return ResourceManager.GetString("SendMessage", resourceCulture);
            }
        }

        internal static string SetReaderUpdateHexFilePathOnFtpError {
            get {
                return ResourceManager.GetString("SetReaderUpdateHexFilePathOnFtpError", resourceCulture);
            }
        }

        internal static string SetTotalCmdTime {
            get {
                return ResourceManager.GetString("SetTotalCmdTime", resourceCulture);
            }
        }

        internal static string SetTotalCmdTimeMilliseconds {
            get {
                return ResourceManager.GetString("SetTotalCmdTimeMilliseconds", resourceCulture);
            }
        }

        internal static string SetTotalCmdTimeMinutes {
            get {
                return ResourceManager.GetString("SetTotalCmdTimeMinutes", resourceCulture);
            }
        }

        internal static string SetTotalCmdTimeSeconds {
            get {
                return ResourceManager.GetString("SetTotalCmdTimeSeconds", resourceCulture);
            }
        }

        internal static string StartPing {
            get {
                return ResourceManager.GetString("StartPing", resourceCulture);
            }
        }

        internal static string TimeZoneUpdated {
            get {
                return ResourceManager.GetString("TimeZoneUpdated", resourceCulture);
            }
        }

        internal static string ToManyIpAddresses {
            get {
                return ResourceManager.GetString("ToManyIpAddresses", resourceCulture);
            }
        }

        internal static string ToReloadScriptAdoptFile {
            get {
                return ResourceManager.GetString("ToReloadScriptAdoptFile", resourceCulture);
            }
        }

        internal static string TzToNiceString {
            get {
                return ResourceManager.GetString("TzToNiceString", resourceCulture);
            }
        }

        internal static string UnableReaderConnection {
            get {
                return ResourceManager.GetString("UnableReaderConnection", resourceCulture);
            }
        }

        internal static string UnknownAccessCode {
            get {
                return ResourceManager.GetString("UnknownAccessCode", resourceCulture);
            }
        }

        internal static string UnknownB1Response {
            get {
                return ResourceManager.GetString("UnknownB1Response", resourceCulture);
            }
        }

        internal static string UnknownErrorCode {
            get {
                return ResourceManager.GetString("UnknownErrorCode", resourceCulture);
            }
        }

        internal static string UnknownEventCode {
            get {
                return ResourceManager.GetString("UnknownEventCode", resourceCulture);
            }
        }

        internal static string UnknownReact {
            get {
                return ResourceManager.GetString("UnknownReact", resourceCulture);
            }
        }

        internal static string UpdateApplicationNotRunning {
            get {
                return ResourceManager.GetString("UpdateApplicationNotRunning", resourceCulture);
            }
        }

        internal static string UpdateApplicationStopped {
            get {
                return ResourceManager.GetString("UpdateApplicationStopped", resourceCulture);
            }
        }

        internal static string UpdateAttempt {
            get {
                return ResourceManager.GetString("UpdateAttempt", resourceCulture);
            }
        }

        internal static string UpdateHolidayError {
            get {
                return ResourceManager.GetString("UpdateHolidayError", resourceCulture);
            }
        }

        internal static string UpdateInitialization {
            get {
                return ResourceManager.GetString("UpdateInitialization", resourceCulture);
            }
        }

        internal static string UpdateLevelError {
            get {
                return ResourceManager.GetString("UpdateLevelError", resourceCulture);
            }
        }

        internal static string UpdateReadersInterrupted {
            get {
                return ResourceManager.GetString("UpdateReadersInterrupted", resourceCulture);
            }
        }

        internal static string UpdateReaderStarted {
            get {
                return ResourceManager.GetString("UpdateReaderStarted", resourceCulture);
            }
        }

        internal static string UpdateSucceeded {
            get {
                return ResourceManager.GetString("UpdateSucceeded", resourceCulture);
            }
        }

        internal static string UpdateTimezoneError {
            get {
                return ResourceManager.GetString("UpdateTimezoneError", resourceCulture);
            }
        }

        internal static string UpdatingDebugLevel {
            get {
                return ResourceManager.GetString("UpdatingDebugLevel", resourceCulture);
            }
        }

        internal static string UpdatingFirewallSettings {
            get {
                return ResourceManager.GetString("UpdatingFirewallSettings", resourceCulture);
            }
        }

        internal static string UpdatingSshCommands {
            get {
                return ResourceManager.GetString("UpdatingSshCommands", resourceCulture);
            }
        }

        internal static string UpdatingSshTunelSettings {
            get {
                return ResourceManager.GetString("UpdatingSshTunelSettings", resourceCulture);
            }
        }

        internal static string VoltageInfo {
            get {
                return ResourceManager.GetString("VoltageInfo", resourceCulture);
            }
        }

        internal static string WaitForControllerReboot {
            get {
                return ResourceManager.GetString("WaitForControllerReboot", resourceCulture);
            }
        }

        internal static string WritingStarted {
            get {
                return ResourceManager.GetString("WritingStarted", resourceCulture);
            }
        }

        internal static string WrongCertificate {
            get {
                return ResourceManager.GetString("WrongCertificate", resourceCulture);
            }
        }

        internal static string WrongHexFileLength {
            get {
                return ResourceManager.GetString("WrongHexFileLength", resourceCulture);
            }
        }

        internal static string WrongReaderAddressUpdateInterrupted {
            get {
                return ResourceManager.GetString("WrongReaderAddressUpdateInterrupted", resourceCulture);
            }
        }

        internal static string WrongReaderUpdateBoudrate {
            get {
                return ResourceManager.GetString("WrongReaderUpdateBoudrate", resourceCulture);
            }
        }

        internal static string WrongReaderUpdateSubcommand {
            get {
                return ResourceManager.GetString("WrongReaderUpdateSubcommand", resourceCulture);
            }
        }
    }
}
