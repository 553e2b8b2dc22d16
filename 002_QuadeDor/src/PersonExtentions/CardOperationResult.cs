/*
 * Holds the outcome of an identification-card operation in readonly fields. Results are built only
 * through two internal constructors, so callers outside this assembly can read them but not create
 * them.
 */
using System.Xml.Serialization;

namespace PersonExtentions
{
    /// <summary>
    /// Результат операции с картами идентификации
    /// </summary>
    public class CardOperationResult
    {
        #region Fields

        public readonly bool IsSuccess;
        public readonly CardOperationErrors Error;
        public readonly string ErrorDescription;
        public readonly ICard Result;

        #endregion

        #region Ctors

        internal CardOperationResult(ICard result)
        {
            IsSuccess = true;
            Error = CardOperationErrors.Success;
            ErrorDescription = string.Empty;
            Result = result;
        }

        /// <summary>
        /// This is the failure path: IsSuccess is false whatever error is passed, and result can
        /// still carry the card involved.
        /// </summary>
        internal CardOperationResult(CardOperationErrors error, string errorDescription, ICard result = null)
        {
            IsSuccess = false;
            Error = error;
            ErrorDescription = errorDescription;
            Result = result;
        }

        #endregion
    }

    
}
