// The kinds of server error Result<T>.Type tells apart (no part holds this enum).
namespace safekey.run.Protocol
{
    public enum ErrorType
    {
        NoError,
        SessionExpired,
        NoData,
        CrcNotValid,
        CodeExists,
        Unknown
    }
}
