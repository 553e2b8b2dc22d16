/*
 * Holds the regular-expression sources that pick out comments, strings, keywords, numbers,
 * script-specific names and calls in script text, exposed through ITextPattern as settable strings
 * with default values. Nothing here compiles or applies a pattern; a consumer reads each string
 * and may replace any of them. Patterns that need a following parenthesis test for it with a
 * lookahead, so the parenthesis is not part of the match.
 */
using System;
using WinformColoring.Interfaces;

namespace WinformColoring.FCTB
{
    internal class CommonTextPattern : ITextPattern
    {
        public string SingleLineCommentPattern { get; set; } = @"(/\*[^*]*\**\*/)";
        public string MultiLineCommentPattern { get; set; } = @"(?<!^[^""$]*""([^""$]*""[^""$]*"")*[^""$ /]*)//.*";
        /// <summary>
        /// Alternatives are tried left to right: the empty forms "", @"" and '' come first, then
        /// verbatim @"..." strings, then a double-quoted string captured as range whose closing
        /// quote does not follow a backslash, so "a\"b" is taken whole.
        /// </summary>
        public string StringPattern { get; set; } = @"""""|@""""|''|@"".*?""|(?<!@)(?<range>"".*?[^\\]"")|'.*?[^\\]'";
        public string StatementPattern { get; set; } = @"\b(break|do|if|switch|typeof|case|else|in|this|var|catch|instanceof|throw|void|continue|finally|new|while|default|for|try|with|delete|function|return|in|for|abstract|double|goto|native|static|boolean|enum|implements|package|super|byte|export|import|private|synchronized|char|extends|int|protected|throws|class|final|interface|public|transient|const|float|long|short|volatile|debugger)\b" +
            @"|#region\b|#endregion\b";
        public string JSPropertyPattern { get; set; } = @"\b(Infinity|undefined|NaN|globalThis|null|false|true)\b";
        public string GlobalEventPattern { get; set; } = @"\b(event)\b";
        public string GlobalObjectPattern { get; set; } = @"\b(CONTROLLER|INPUT|OUTPUT|READER|LOCAL_TIMER)\b";
        public string GlobalActionPattern { get; set; } = @"\b(newLog|clientConnected|clientDisconnected|newCard|newPin|newOnlineCardEvent|newOfflineCardEvent|newState|TRIGGERED)\b";
        public string OwnPropertyPattern { get; set; } = @"\b(READER_OPEN_FOR_TIME|READER_OPEN|READER_CLOSE|READER_LOCK|INPUT_IDLE|INPUT_ACTIVE|INPUT_TAMPER|INPUT_FAULT)\b";
        public string OwnVariablePattern { get; set; } = @"\.\b(type|id|action|parameters|datetime|inputNumber|state|permission|flagPinRequest|flagIncorrectPin|flagCorrectPin|flagPermissionToArm|flagPermissionToDisarm|passMode|personId|accessCode|button|reedSwitch|relayOpen|isAlarm|blockedByCmd|blockedByIn|isConnected|doorBreak|toLongOpen|sabotage|fire|active|eventCodeForAuthorized|lockOutputNumber|alarmOutputNumber|lockTime|alarmTime|timeToClose|inputDoor|inputOpenLock|waitOnPassEnable|waitOnPassLogWait|waitOnPassLogNoPass|waitOnPassTime|timeToCloseLogDelay|beepOnAccessGranted|timeToCloseWhenOpenPermanently|monostableState|overloadedCurrentThreshold|connectedCurrentThreshold|rdrMode|flagsOpenForAllCards|otherEventForButton|relayOpen2|disabledFactor|configBits|cardNumber|eventId|prefixNumber|readerNumber|cardBits|outputNumber|outputTime|ledNumber|ledTime|ledCounter|beepTime|beepCounter|accessDecission|eventCodeToLog|additionalData|addInfo|duress|callPlace|pin)\b";
        /// <summary>
        /// A listed name matches only when the lookahead finds ( or a newline followed by ). So
        /// setRelay (1) marks "setRelay " with its trailing space, while setRelay; is left alone.
        /// </summary>
        public string OwnMethodsPattern { get; set; } = @"\b(print|printWithLineNumber|addLog|getObjectState|checkPermission|checkPermissionByCode|onlineConfirmEvent|onlinePinRequest|onlineCardRequest|onlineExtendSessionTime|onlineCancelSession|addCardEvent|addReaderOrder|setRomVar|getRomVar|setRamVar|getRamVar|notifyReaderCodeByEvent|notifyReaderCode|notifyObjectEvent|getBit|getPresentDateTimeString|getPresentDateString|sqlDateTimeString|dateString|timeString|leadNo|s2dt|dtShiftSeconds|setTimer|setTimerS|setTimerMs|create_timer|killTimer|destroy_timer|setRelay|setRelayOn|setRelayOff|setReader|sleep|sleepS|sleepMs)\s*\b*(?=(\(.*|\n\)))";
        public string JsMethodsPattern { get; set; } = @"\b(eval|isFinite|isNaN|parseFloat|parseInt)\s*\b*(?=(\(.*|\n\)))";
        public string JsMethodsAfterDotPattern { get; set; } = @"\.\b(contains|indexOf|match|split|slice|substring|substr|replace|toUpperCase|toLowerCase|concat|trim|charAt|charCodeAt|getDate|getDate|getFullYear|getHours|getMilliseconds|getMinutes|getMonth|getSeconds|getTime|getTimezoneOffset|getUTCDate|getUTCDay|getUTCFullYear|getUTCHours|getUTCMilliseconds|getUTCMinutes|getUTCMonth|getUTCSeconds|getYear|now|parse|setDate|setFullYear|setHours|setMilliseconds|setMinutes|setMonth|setSeconds|setTime|setUTCDate|setUTCFullYear|setUTCHours|setUTCMillisecondssetUTCMinutes|setUTCMonth|setUTCSeconds|setYear|toDateString|toGMTString|toISOString|toJSON|toLocaleDateStringtoLocaleTimeStringtoLocaleString|toString|toTimeString|toUTCString|UTC|valueOf|stringify)\s*\b*(?=(\(.*|\n\)))";
        public string JsObjectsPattern { get; set; } = @"\b(Object|Function|Boolean|Symbol|Number|BigInt|Math|Date|String|RegExp|Array|Int8Array|Uint8Array|Uint8ClampedArray|Int16Array|Uint16Array|Int32Array|Uint32Array|Float32Array|Float64Array|BigInt64Array|BigUint64Array|JSON)\b";
        public string JSObjectAfterDotPattern { get; set; } = @"\.\b(length|prototype)\b";
        /// <summary>
        /// The lookbehind needs "new" directly before the spaces, and ( ... ) must follow on the
        /// same line: new Date() marks " Date".
        /// </summary>
        public string NewObjectPattern { get; set; } = @"\b(?<=new)\s*((\w|\d)+)\b(?=(\(.*\)))";
        public string NormalItalicPattern { get; set; } = @"\b((\w|\d)+)\s*\b*(?=(\(.*|\n\)))";
        /// <summary>
        /// Numeric literals: digits with an optional dot, exponent and l/d/f suffix, as in 1.5e-3f,
        /// or hex such as 0x1F.
        /// </summary>
        public string PropertyPattern { get; set; } = @"\b\d+[\.]?\d*([eE]\-?\d+)?[lLdDfF]?\b|\b0x[a-fA-F\d]+\b";
        /// <summary>
        /// The type name after class, struct, enum or interface is captured as range; class Foo
        /// yields Foo.
        /// </summary>
        public string ClassPattern { get; set; } =  @"\b(class|struct|enum|interface)\s+(?<range>\w+?)\b";
    }
}
