/*
 * Outcome of a card operation, built by one of two constructors. The success constructor sets
 * IsSuccess true, Error Success and an empty description. The failure constructor sets IsSuccess
 * false with the given error, description and an optional card.
 */
using AM.Extension.Infrastructure;

namespace AM.Extension.Model
{
    public enum CardOperationError
    {
        Success,
        Rights,
        LimitMin,
        LimitMax,
        DataEmpty,
        Duplication,
        Format,
        AlreadyExists,
        SystemError,
        // named by the host (002 PersonModifyForm) and the card-generator plug-in (016)
        Invalid,
        InvalidData,
        NotUnique,
        Restricted,
        InvalidMinCount,
        InvalidMaxCount,
        ErrorCode,
        FulfillmentUnknown,
        CoreConnectorFailure,
        UnknownCardFormat,
        CardDataSizeLimitExceeded,
        UnsufficientRights
    }

    public class CardOperationResult
    {
        /// <summary>
        /// Only the chosen constructor sets this; it is not derived from Error.
        /// </summary>
        public readonly bool IsSuccess;
        public readonly CardOperationError Error;
        public readonly string ErrorDescription;
        /// <summary>
        /// Null on failure unless a card is passed, since the parameter defaults to null.
        /// </summary>
        public readonly ICard Result;

        public CardOperationResult(ICard result)
        {
            IsSuccess = true;
            Error = CardOperationError.Success;
            ErrorDescription = string.Empty;
            Result = result;
        }

        /// <summary>
        /// Passing CardOperationError.Success here still gives IsSuccess false, so test IsSuccess
        /// rather than Error.
        /// </summary>
        public CardOperationResult(CardOperationError error, string errorDescription, ICard result = null)
        {
            IsSuccess = false;
            Error = error;
            ErrorDescription = errorDescription;
            Result = result;
        }

    }
}
