namespace ScriptEditor.Properties {
  
  
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScriptEditor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Alt___1 {
            get {
                return ResourceManager.GetString("Alt + 1", resourceCulture);
            }
        }
        
        internal static string Alt___2 {
            get {
                return ResourceManager.GetString("Alt + 2", resourceCulture);
            }
        }
        
        internal static string Alt___3 {
            get {
                return ResourceManager.GetString("Alt + 3", resourceCulture);
            }
        }
        
        internal static string Alt___Down {
            get {
                return ResourceManager.GetString("Alt + Down", resourceCulture);
            }
        }
        
        internal static string Alt___Up {
            get {
                return ResourceManager.GetString("Alt + Up", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap NorviVio {
            get {
                object obj = ResourceManager.GetObject("NorviVio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string blackUIToolStripMenuItemText {
            get {
                return ResourceManager.GetString("blackUIToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string btnClearDebugTipMessage {
            get {
                return ResourceManager.GetString("btnClearDebugTipMessage", resourceCulture);
            }
        }
        
        internal static string btnClearDebugTipTitle {
            get {
                return ResourceManager.GetString("btnClearDebugTipTitle", resourceCulture);
            }
        }
        
        internal static string btnSaveScriptTipMessage {
            get {
                return ResourceManager.GetString("btnSaveScriptTipMessage", resourceCulture);
            }
        }
        
        internal static string btnSaveScriptTipTitle {
            get {
                return ResourceManager.GetString("btnSaveScriptTipTitle", resourceCulture);
            }
        }
        
        internal static string btnSendScriptTipMessage {
            get {
                return ResourceManager.GetString("btnSendScriptTipMessage", resourceCulture);
            }
        }
        
        internal static string btnSendScriptTipTitle {
            get {
                return ResourceManager.GetString("btnSendScriptTipTitle", resourceCulture);
            }
        }
        
        internal static string btnStartStopDebuggingTipMessage {
            get {
                return ResourceManager.GetString("btnStartStopDebuggingTipMessage", resourceCulture);
            }
        }
        
        internal static string btnStartStopDebuggingTipTitle {
            get {
                return ResourceManager.GetString("btnStartStopDebuggingTipTitle", resourceCulture);
            }
        }
        
        internal static string button1Text {
            get {
                return ResourceManager.GetString("button1Text", resourceCulture);
            }
        }
        
        internal static string button2Text {
            get {
                return ResourceManager.GetString("button2Text", resourceCulture);
            }
        }
        
        internal static string button3Text {
            get {
                return ResourceManager.GetString("button3Text", resourceCulture);
            }
        }
        
        internal static string button4Text {
            get {
                return ResourceManager.GetString("button4Text", resourceCulture);
            }
        }
        
        internal static string buttonFilterOnOffTipMessage {
            get {
                return ResourceManager.GetString("buttonFilterOnOffTipMessage", resourceCulture);
            }
        }
        
        internal static string buttonFilterOnOffTipTitle {
            get {
                return ResourceManager.GetString("buttonFilterOnOffTipTitle", resourceCulture);
            }
        }
        
        internal static string cbErrorText {
            get {
                return ResourceManager.GetString("cbErrorText", resourceCulture);
            }
        }
        
        internal static string cbErrorTipMessage {
            get {
                return ResourceManager.GetString("cbErrorTipMessage", resourceCulture);
            }
        }
        
        internal static string cbErrorTipTitle {
            get {
                return ResourceManager.GetString("cbErrorTipTitle", resourceCulture);
            }
        }
        
        internal static string cbEventText {
            get {
                return ResourceManager.GetString("cbEventText", resourceCulture);
            }
        }
        
        internal static string cbEventTipMessage {
            get {
                return ResourceManager.GetString("cbEventTipMessage", resourceCulture);
            }
        }
        
        internal static string cbEventTipTitle {
            get {
                return ResourceManager.GetString("cbEventTipTitle", resourceCulture);
            }
        }
        
        internal static string cbPrintText {
            get {
                return ResourceManager.GetString("cbPrintText", resourceCulture);
            }
        }
        
        internal static string cbPrintTipMessage {
            get {
                return ResourceManager.GetString("cbPrintTipMessage", resourceCulture);
            }
        }
        
        internal static string cbPrintTipTitle {
            get {
                return ResourceManager.GetString("cbPrintTipTitle", resourceCulture);
            }
        }
        
        internal static string cbRegexText {
            get {
                return ResourceManager.GetString("cbRegexText", resourceCulture);
            }
        }
        
        internal static string cbRegexTipMessage {
            get {
                return ResourceManager.GetString("cbRegexTipMessage", resourceCulture);
            }
        }
        
        internal static string cbRegexTipTitle {
            get {
                return ResourceManager.GetString("cbRegexTipTitle", resourceCulture);
            }
        }
        
        internal static string clearDebugWindowToolStripMenuItemText {
            get {
                return ResourceManager.GetString("clearDebugWindowToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string CloseWindowsDialogText {
            get {
                return ResourceManager.GetString("CloseWindowsDialogText", resourceCulture);
            }
        }
        
        internal static string colapseAllBlockToolStripMenuItemText {
            get {
                return ResourceManager.GetString("colapseAllBlockToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string CommunicatText {
            get {
                return ResourceManager.GetString("CommunicatText", resourceCulture);
            }
        }
        
        internal static string copyAllDebugToolStripMenuItemText {
            get {
                return ResourceManager.GetString("copyAllDebugToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Ctrl____ {
            get {
                return ResourceManager.GetString("Ctrl + -", resourceCulture);
            }
        }
        
        internal static string Ctrl___0 {
            get {
                return ResourceManager.GetString("Ctrl + 0", resourceCulture);
            }
        }
        
        internal static string Ctrl___A {
            get {
                return ResourceManager.GetString("Ctrl + A", resourceCulture);
            }
        }
        
        internal static string Ctrl___B {
            get {
                return ResourceManager.GetString("Ctrl + B", resourceCulture);
            }
        }
        
        internal static string Ctrl___Back {
            get {
                return ResourceManager.GetString("Ctrl + Back", resourceCulture);
            }
        }
        
        internal static string Ctrl___C {
            get {
                return ResourceManager.GetString("Ctrl + C", resourceCulture);
            }
        }
        
        internal static string Ctrl___D {
            get {
                return ResourceManager.GetString("Ctrl + D", resourceCulture);
            }
        }
        
        internal static string Ctrl___Del {
            get {
                return ResourceManager.GetString("Ctrl + Del", resourceCulture);
            }
        }
        
        internal static string Ctrl___Down {
            get {
                return ResourceManager.GetString("Ctrl + Down", resourceCulture);
            }
        }
        
        internal static string Ctrl___E {
            get {
                return ResourceManager.GetString("Ctrl + E", resourceCulture);
            }
        }
        
        internal static string Ctrl___End {
            get {
                return ResourceManager.GetString("Ctrl + End", resourceCulture);
            }
        }
        
        internal static string Ctrl___F {
            get {
                return ResourceManager.GetString("Ctrl + F", resourceCulture);
            }
        }
        
        internal static string Ctrl___G {
            get {
                return ResourceManager.GetString("Ctrl + G", resourceCulture);
            }
        }
        
        internal static string Ctrl___H {
            get {
                return ResourceManager.GetString("Ctrl + H", resourceCulture);
            }
        }
        
        internal static string Ctrl___Home {
            get {
                return ResourceManager.GetString("Ctrl + Home", resourceCulture);
            }
        }
        
        internal static string Ctrl___L {
            get {
                return ResourceManager.GetString("Ctrl + L", resourceCulture);
            }
        }
        
        internal static string Ctrl___Left {
            get {
                return ResourceManager.GetString("Ctrl + Left", resourceCulture);
            }
        }
        
        internal static string Ctrl___LMB {
            get {
                return ResourceManager.GetString("Ctrl + LMB", resourceCulture);
            }
        }
        
        internal static string Ctrl___M {
            get {
                return ResourceManager.GetString("Ctrl + M", resourceCulture);
            }
        }
        
        internal static string Ctrl___N {
            get {
                return ResourceManager.GetString("Ctrl + N", resourceCulture);
            }
        }
        
        internal static string Ctrl___O {
            get {
                return ResourceManager.GetString("Ctrl + O", resourceCulture);
            }
        }
        
        internal static string Ctrl___Q {
            get {
                return ResourceManager.GetString("Ctrl + Q", resourceCulture);
            }
        }
        
        internal static string Ctrl___R {
            get {
                return ResourceManager.GetString("Ctrl + R", resourceCulture);
            }
        }
        
        internal static string Ctrl___Right {
            get {
                return ResourceManager.GetString("Ctrl + Right", resourceCulture);
            }
        }
        
        internal static string Ctrl___S {
            get {
                return ResourceManager.GetString("Ctrl + S", resourceCulture);
            }
        }
        
        internal static string Ctrl___ScrollDown {
            get {
                return ResourceManager.GetString("Ctrl + ScrollDown", resourceCulture);
            }
        }
        
        internal static string Ctrl___ScrollUp {
            get {
                return ResourceManager.GetString("Ctrl + ScrollUp", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift____ {
            get {
                return ResourceManager.GetString("Ctrl + Shift + -", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___End {
            get {
                return ResourceManager.GetString("Ctrl + Shift + End", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___Home {
            get {
                return ResourceManager.GetString("Ctrl + Shift + Home", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___Left {
            get {
                return ResourceManager.GetString("Ctrl + Shift + Left", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___N {
            get {
                return ResourceManager.GetString("Ctrl + Shift + N", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___Right {
            get {
                return ResourceManager.GetString("Ctrl + Shift + Right", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___S {
            get {
                return ResourceManager.GetString("Ctrl + Shift + S", resourceCulture);
            }
        }
        
        internal static string Ctrl___Shift___U {
            get {
                return ResourceManager.GetString("Ctrl + Shift + U", resourceCulture);
            }
        }
        
        internal static string Ctrl___Space {
            get {
                return ResourceManager.GetString("Ctrl + Space", resourceCulture);
            }
        }
        
        internal static string Ctrl___T {
            get {
                return ResourceManager.GetString("Ctrl + T", resourceCulture);
            }
        }
        
        internal static string Ctrl___U {
            get {
                return ResourceManager.GetString("Ctrl + U", resourceCulture);
            }
        }
        
        internal static string Ctrl___Up {
            get {
                return ResourceManager.GetString("Ctrl + Up", resourceCulture);
            }
        }
        
        internal static string Ctrl___V {
            get {
                return ResourceManager.GetString("Ctrl + V", resourceCulture);
            }
        }
        
        internal static string Ctrl___W {
            get {
                return ResourceManager.GetString("Ctrl + W", resourceCulture);
            }
        }
        
        internal static string Ctrl___X {
            get {
                return ResourceManager.GetString("Ctrl + X", resourceCulture);
            }
        }
        
        internal static string Ctrl___Y {
            get {
                return ResourceManager.GetString("Ctrl + Y", resourceCulture);
            }
        }
        
        internal static string Ctrl___Z {
            get {
                return ResourceManager.GetString("Ctrl + Z", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnClearDebug_ {
            get {
                object obj = ResourceManager.GetObject("Dark_btnClearDebug_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnSaveScript_Saved {
            get {
                object obj = ResourceManager.GetObject("Dark_btnSaveScript_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnSaveScript_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Dark_btnSaveScript_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnSendScript_Saved {
            get {
                object obj = ResourceManager.GetObject("Dark_btnSendScript_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnSendScript_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Dark_btnSendScript_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnStartStopDebugging_Connected {
            get {
                object obj = ResourceManager.GetObject("Dark_btnStartStopDebugging_Connected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnStartStopDebugging_Start {
            get {
                object obj = ResourceManager.GetObject("Dark_btnStartStopDebugging_Start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnStartStopDebugging_Stop {
            get {
                object obj = ResourceManager.GetObject("Dark_btnStartStopDebugging_Stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_btnStartStopDebugging_Unconnected {
            get {
                object obj = ResourceManager.GetObject("Dark_btnStartStopDebugging_Unconnected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_buttonFilterOnOff_Off {
            get {
                object obj = ResourceManager.GetObject("Dark_buttonFilterOnOff_Off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_buttonFilterOnOff_On {
            get {
                object obj = ResourceManager.GetObject("Dark_buttonFilterOnOff_On", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_clearDebugWindowToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Dark_clearDebugWindowToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_copyAllDebugToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Dark_copyAllDebugToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_enableFilterToolStripMenuItem_Off {
            get {
                object obj = ResourceManager.GetObject("Dark_enableFilterToolStripMenuItem_Off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_enableFilterToolStripMenuItem_On {
            get {
                object obj = ResourceManager.GetObject("Dark_enableFilterToolStripMenuItem_On", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_exitToolStripMenuItem1_ {
            get {
                object obj = ResourceManager.GetObject("Dark_exitToolStripMenuItem1_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_CYROVEX_logo {
            get {
                object obj = ResourceManager.GetObject("Dark_CYROVEX_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_openToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Dark_openToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_saveAsToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Dark_saveAsToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_saveToolStripMenuItem_Saved {
            get {
                object obj = ResourceManager.GetObject("Dark_saveToolStripMenuItem_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_saveToolStripMenuItem_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Dark_saveToolStripMenuItem_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_sendToControllerToolStripMenuItem_Saved {
            get {
                object obj = ResourceManager.GetObject("Dark_sendToControllerToolStripMenuItem_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_sendToControllerToolStripMenuItem_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Dark_sendToControllerToolStripMenuItem_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_startDebuggingToolStripMenuItem_Start {
            get {
                object obj = ResourceManager.GetObject("Dark_startDebuggingToolStripMenuItem_Start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dark_startDebuggingToolStripMenuItem_Stop {
            get {
                object obj = ResourceManager.GetObject("Dark_startDebuggingToolStripMenuItem_Stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string debugToolStripMenuItemText {
            get {
                return ResourceManager.GetString("debugToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Del {
            get {
                return ResourceManager.GetString("Del", resourceCulture);
            }
        }
        
        internal static string DescriptionHeader {
            get {
                return ResourceManager.GetString("DescriptionHeader", resourceCulture);
            }
        }
        
        internal static string Down {
            get {
                return ResourceManager.GetString("Down", resourceCulture);
            }
        }
        
        internal static string enableFilterToolStripMenuItemText {
            get {
                return ResourceManager.GetString("enableFilterToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        internal static string englishToolStripMenuItemText {
            get {
                return ResourceManager.GetString("englishToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Escape {
            get {
                return ResourceManager.GetString("Escape", resourceCulture);
            }
        }
        
        internal static string exitToolStripMenuItem1Text {
            get {
                return ResourceManager.GetString("exitToolStripMenuItem1Text", resourceCulture);
            }
        }
        
        internal static string expandAllFoldingBlocksToolStripMenuItemText {
            get {
                return ResourceManager.GetString("expandAllFoldingBlocksToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string F10 {
            get {
                return ResourceManager.GetString("F10", resourceCulture);
            }
        }
        
        internal static string F3 {
            get {
                return ResourceManager.GetString("F3", resourceCulture);
            }
        }
        
        internal static string F5 {
            get {
                return ResourceManager.GetString("F5", resourceCulture);
            }
        }
        
        internal static string F9 {
            get {
                return ResourceManager.GetString("F9", resourceCulture);
            }
        }
        
        internal static string fctbFormatterText {
            get {
                return ResourceManager.GetString("fctbFormatterText", resourceCulture);
            }
        }
        
        internal static string fctbScriptText {
            get {
                return ResourceManager.GetString("fctbScriptText", resourceCulture);
            }
        }
        
        internal static string fileToolStripMenuItem1Text {
            get {
                return ResourceManager.GetString("fileToolStripMenuItem1Text", resourceCulture);
            }
        }
        
        internal static string fileToolStripMenuItemText {
            get {
                return ResourceManager.GetString("fileToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string helpToolStripMenuItemText {
            get {
                return ResourceManager.GetString("helpToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string HotKeyHeader {
            get {
                return ResourceManager.GetString("HotKeyHeader", resourceCulture);
            }
        }
        
        internal static string HotKeysGridText {
            get {
                return ResourceManager.GetString("HotKeysGridText", resourceCulture);
            }
        }
        
        internal static string hotKeysListToolStripMenuItemText {
            get {
                return ResourceManager.GetString("hotKeysListToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Ins {
            get {
                return ResourceManager.GetString("Ins", resourceCulture);
            }
        }
        
        internal static string JSON_FORMATText {
            get {
                return ResourceManager.GetString("JSON_FORMATText", resourceCulture);
            }
        }
        
        internal static string label1Text {
            get {
                return ResourceManager.GetString("label1Text", resourceCulture);
            }
        }
        
        internal static string label1TipMessage {
            get {
                return ResourceManager.GetString("label1TipMessage", resourceCulture);
            }
        }
        
        internal static string label1TipTitle {
            get {
                return ResourceManager.GetString("label1TipTitle", resourceCulture);
            }
        }
        
        internal static string languageToolStripMenuItemText {
            get {
                return ResourceManager.GetString("languageToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnClearDebug_ {
            get {
                object obj = ResourceManager.GetObject("Light_btnClearDebug_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnSaveScript_Saved {
            get {
                object obj = ResourceManager.GetObject("Light_btnSaveScript_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnSaveScript_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Light_btnSaveScript_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnSendScript_Saved {
            get {
                object obj = ResourceManager.GetObject("Light_btnSendScript_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnSendScript_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Light_btnSendScript_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnStartStopDebugging_Connected {
            get {
                object obj = ResourceManager.GetObject("Light_btnStartStopDebugging_Connected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnStartStopDebugging_Start {
            get {
                object obj = ResourceManager.GetObject("Light_btnStartStopDebugging_Start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnStartStopDebugging_Stop {
            get {
                object obj = ResourceManager.GetObject("Light_btnStartStopDebugging_Stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_btnStartStopDebugging_Unconnected {
            get {
                object obj = ResourceManager.GetObject("Light_btnStartStopDebugging_Unconnected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_buttonFilterOnOff_Off {
            get {
                object obj = ResourceManager.GetObject("Light_buttonFilterOnOff_Off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_buttonFilterOnOff_On {
            get {
                object obj = ResourceManager.GetObject("Light_buttonFilterOnOff_On", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_clearDebugWindowToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Light_clearDebugWindowToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_copyAllDebugToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Light_copyAllDebugToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_enableFilterToolStripMenuItem_Off {
            get {
                object obj = ResourceManager.GetObject("Light_enableFilterToolStripMenuItem_Off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_enableFilterToolStripMenuItem_On {
            get {
                object obj = ResourceManager.GetObject("Light_enableFilterToolStripMenuItem_On", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_exitToolStripMenuItem1_ {
            get {
                object obj = ResourceManager.GetObject("Light_exitToolStripMenuItem1_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_CYROVEX_logo {
            get {
                object obj = ResourceManager.GetObject("Light_CYROVEX_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_openToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Light_openToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_saveAsToolStripMenuItem_ {
            get {
                object obj = ResourceManager.GetObject("Light_saveAsToolStripMenuItem_", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_saveToolStripMenuItem_Saved {
            get {
                object obj = ResourceManager.GetObject("Light_saveToolStripMenuItem_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_saveToolStripMenuItem_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Light_saveToolStripMenuItem_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_sendToControllerToolStripMenuItem_Saved {
            get {
                object obj = ResourceManager.GetObject("Light_sendToControllerToolStripMenuItem_Saved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_sendToControllerToolStripMenuItem_Unsaved {
            get {
                object obj = ResourceManager.GetObject("Light_sendToControllerToolStripMenuItem_Unsaved", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_startDebuggingToolStripMenuItem_Start {
            get {
                object obj = ResourceManager.GetObject("Light_startDebuggingToolStripMenuItem_Start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Light_startDebuggingToolStripMenuItem_Stop {
            get {
                object obj = ResourceManager.GetObject("Light_startDebuggingToolStripMenuItem_Stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap logo_cyrovex {
            get {
                object obj = ResourceManager.GetObject("logo_cyrovex", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MainFormText {
            get {
                return ResourceManager.GetString("MainFormText", resourceCulture);
            }
        }
        
        internal static string menuStrip1Text {
            get {
                return ResourceManager.GetString("menuStrip1Text", resourceCulture);
            }
        }
        
        internal static string openToolStripMenuItemText {
            get {
                return ResourceManager.GetString("openToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string PgDn {
            get {
                return ResourceManager.GetString("PgDn", resourceCulture);
            }
        }
        
        internal static string PgUp {
            get {
                return ResourceManager.GetString("PgUp", resourceCulture);
            }
        }
        
        internal static string polishToolStripMenuItemText {
            get {
                return ResourceManager.GetString("polishToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Pretty_FormatText {
            get {
                return ResourceManager.GetString("Pretty_FormatText", resourceCulture);
            }
        }
        
        internal static string RAW_FormatText {
            get {
                return ResourceManager.GetString("RAW_FormatText", resourceCulture);
            }
        }
        
        internal static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        internal static string saveAsToolStripMenuItemText {
            get {
                return ResourceManager.GetString("saveAsToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string saveToolStripMenuItemText {
            get {
                return ResourceManager.GetString("saveToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string sendToControllerToolStripMenuItemText {
            get {
                return ResourceManager.GetString("sendToControllerToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Shift___Alt___Down {
            get {
                return ResourceManager.GetString("Shift + Alt + Down", resourceCulture);
            }
        }
        
        internal static string Shift___Alt___Left {
            get {
                return ResourceManager.GetString("Shift + Alt + Left", resourceCulture);
            }
        }
        
        internal static string Shift___Alt___Right {
            get {
                return ResourceManager.GetString("Shift + Alt + Right", resourceCulture);
            }
        }
        
        internal static string Shift___Alt___Up {
            get {
                return ResourceManager.GetString("Shift + Alt + Up", resourceCulture);
            }
        }
        
        internal static string Shift___Down {
            get {
                return ResourceManager.GetString("Shift + Down", resourceCulture);
            }
        }
        
        internal static string Shift___End {
            get {
                return ResourceManager.GetString("Shift + End", resourceCulture);
            }
        }
        
        internal static string Shift___Home {
            get {
                return ResourceManager.GetString("Shift + Home", resourceCulture);
            }
        }
        
        internal static string Shift___Left {
            get {
                return ResourceManager.GetString("Shift + Left", resourceCulture);
            }
        }
        
        internal static string Shift___PgDn {
            get {
                return ResourceManager.GetString("Shift + PgDn", resourceCulture);
            }
        }
        
        internal static string Shift___PgUp {
            get {
                return ResourceManager.GetString("Shift + PgUp", resourceCulture);
            }
        }
        
        internal static string Shift___Right {
            get {
                return ResourceManager.GetString("Shift + Right", resourceCulture);
            }
        }
        
        internal static string Shift___Tab {
            get {
                return ResourceManager.GetString("Shift + Tab", resourceCulture);
            }
        }
        
        internal static string Shift___Up {
            get {
                return ResourceManager.GetString("Shift + Up", resourceCulture);
            }
        }
        
        internal static string startDebuggingToolStripMenuItemText {
            get {
                return ResourceManager.GetString("startDebuggingToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string Tab {
            get {
                return ResourceManager.GetString("Tab", resourceCulture);
            }
        }
        
        internal static string TextFormatterText {
            get {
                return ResourceManager.GetString("TextFormatterText", resourceCulture);
            }
        }
        
        internal static string TitleText {
            get {
                return ResourceManager.GetString("TitleText", resourceCulture);
            }
        }
        
        internal static string topmostToolStripMenuItemText {
            get {
                return ResourceManager.GetString("topmostToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string tsmiCopyText {
            get {
                return ResourceManager.GetString("tsmiCopyText", resourceCulture);
            }
        }
        
        internal static string tsmiCutText {
            get {
                return ResourceManager.GetString("tsmiCutText", resourceCulture);
            }
        }
        
        internal static string tsmiPasteText {
            get {
                return ResourceManager.GetString("tsmiPasteText", resourceCulture);
            }
        }
        
        internal static string Up {
            get {
                return ResourceManager.GetString("Up", resourceCulture);
            }
        }
        
        internal static string viewToolStripMenuItemText {
            get {
                return ResourceManager.GetString("viewToolStripMenuItemText", resourceCulture);
            }
        }
        
        internal static string XML_FormatText {
            get {
                return ResourceManager.GetString("XML_FormatText", resourceCulture);
            }
        }
    }
}
