/*
 * Command codes and result codes, each one byte wide, plus an int-backed list of service steps.
 * All three enums are internal, so only code in this assembly can use them. The numbers are fixed
 * explicitly, so renumbering a member changes the raw value seen by any code that casts these
 * enums to or from bytes.
 */
namespace ZKTransport
{
    /// <summary>
    /// CallSecurityDevice shares 20 with Search. A switch over Commands therefore cannot list both
    /// as cases, and ToString on 20 may return either name.
    /// </summary>
    internal enum Commands : byte
    {
        Login = 1,
        FinalizeMon = 2,
        SetDeviceParams = 3,
        GetDeviceParams = 4,
        ControlDevice = 5,
        GetTablesStruct = 6,
        WriteTable = 7,
        ReadTable = 8,
        DeleteTable = 9,
        GetTableSize = 10,
        GetStates = 11,
        PrepareHugeData = 13,
        ReadDataPart = 14,
        EndHugeData = 15,
        WriteDataPart = 17,
        Search = 20,
        /// <summary>The search broadcast: Search with the text "CallSecurityDevice" as data.</summary>
        CallSecurityDevice = Search,
        // A table block too big for one WriteTable: announced, sent in parts, applied, closed.
        EnableDevice = 16,
        WriteData = 18,
        StartRefresh = 19,
        Disconnect = 21,
        ClearTempData = 25,
        Authenticate = 118,
        FlushHuge = 119,

        Monitoring = 121,

        /// <summary>
        /// 200 and 201 sit well above every request code, the highest of which is 121.
        /// </summary>
        AnswerSuccess = 200,
        AnswerError = 201
    }

    /// <summary>
    /// Failure codes count down from 255 to 239 and from 157 to 148. Success is 0, which is also
    /// the value of an unset Errors variable.
    /// </summary>
    internal enum Errors : byte
    {
        CommandNotSend = 255,
        CommandNoResponse = 254,
        BufferNotEnough = 253,
        DecompressionFails = 252,
        ReadDataNotCorrect = 251,
        DecompressedData = 250,
        CommandRepeated = 249,
        ConnectionAutorized = 248,
        CrcFailure = 247,
        PullsdkCannotResolve = 246,
        DataParameter = 245,
        CommandNotExecuted = 244,
        CommandNotAvailable = 243,
        PasswordNotCorrect = 242,
        FailWriteFile = 241,
        FailReadFile = 240,
        FileNotExist = 239,
        Unknown = 157,
        TableNotExist = 156,
        TableFieldNotExist = 155,
        NumberFieldsNotCons = 154,
        SequenceNotConsistent = 153,
        RealtimeData = 152,
        DataDuringResolution = 151,
        DataOverflow = 150,
        FailGetTable = 149,
        InvalidOptions = 148,
        Success = 0
    }

    /// <summary>
    /// Unlike the other two enums, this one is int-backed. None = 0 is its default value.
    /// </summary>
    internal enum ServiceActions
    {
        None = 0,
        SPRBegin = 1,
        SPREnd = 2,
        CfgReadBegin = 3,
        CfgReadPart = 4,
        CfgReadFinished = 5,
        CfgWrite = 6,
        TimeRequest = 7
    }
}
