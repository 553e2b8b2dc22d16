namespace DalvaTo
{
    /// <summary>
    /// The kind of an action queued on a transport; it comes back in ActionFeedbackData so the
    /// initiator knows which request a result answers.
    /// </summary>
    internal enum TransportAction
    {
        ServiceEcho,
        GetHostAbility,
        GetTime,
        SetTime,
        GatewayControl,
        InputControl,
        OuptutControl,
        ClearAcsData,
        ClearFaceData,
        ClearFingerprintsData,
        ReadPerson,
        WritePerson,
        WritePersons,
        WriteAuthPwd,
        WriteFingerprint,
        WriteFace,
        WriteFaces,
        WritePlan,
        WriteWeek,
        FaceCapture,
        FingerprintCapture,
        GetDoorConfig,
        SetDoorConfig,
        GetReaderConfig,
        SetReaderConfig,
        GetReaderSchedule,
        GetInputConfig,
        SetInputConfig,
        GetOutputConfig,
        SetOutputConfig,
        GetGroupConfig,
        SetGroupConfig,
        GetMultiCardConfig,
        SetMultiCardConfig,
        GetInterlockConfig,
        SetInterlockConfig,
        GetAPBConfig,
        SetAPBConfig,
        GetReaderAPBConfig,
        SetReaderAPBConfig,
        ISAPIGet,
        ISAPIPut,
        ISAPICustomRoutine,
    }

    /// <summary>What DeviceFinder.BeginFind did.</summary>
    internal enum BeginSearchResults
    {
        SearchBegun,
        InitFailed,
        InProgress,
    }
}

namespace DalvaTo
{
    /// <summary>The fixed week plans and plan templates: 1 always allows, 2 never does.</summary>
    internal enum PlanPreset : ushort
    {
        Allow = 1,
        Deny = 2,
    }
}
