// Missing from the part (written from their callers): the event logged with a refused online
// request and the result codes sent in the access-request response packets. The codes follow
// Tables.cs's NegativeAccessRequestTypes/PositiveAccessRequestTypes where a name matches.
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    internal enum EventCode
    {
        AccessDeniedWrongWay = 16,
        AccessDenied = 192,
    }

    internal enum NegativeAccessRequestResult : uint
    {
        NoReaction = NegativeAccessRequestTypes.Zero,
        SuspiciousBehavior = NegativeAccessRequestTypes.SuspeciousBehavior,
        RepeatedRequest = NegativeAccessRequestTypes.RepeatedRequestCancelled,
        AccessDeniedNoAccessByExpired = 4,
        APReaderWrongWay = NegativeAccessRequestTypes.AccessCodeNotAllowed,
    }

    internal enum PositiveAccessRequestResult : uint
    {
        ServerGrantedAccess = PositiveAccessRequestTypes.Card,
        AccessCodeGranted = PositiveAccessRequestTypes.AccessCode,
        AccessAllowedForAllCards = 3,
    }
}
