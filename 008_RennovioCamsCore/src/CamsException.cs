/*
 * Defines the exception type for this core library; it adds a Code value from the nested enum to
 * the base exception, chosen through one of five constructors that mirror the base ones. Callers
 * can branch on ErrorCode instead of parsing message text.
 */
using System;

namespace Rennovio.Cams.Core
{
    public class CamsException : Rennovio.Common.Core.RennovioException
    {
        public enum Code
        {
            ExpGeneral,
            ExpDoesNotExist,
            ExpAlreadyExists,
            ExpNotInitialized,
            ExpOldVersion,
            ExpNewVersion,
            ExpIndexOutOfRange
        }

        /// <summary>
        /// The value 0 is ExpGeneral, the first enum member, but every constructor overwrites it.
        /// </summary>
        private Code code = 0;

        /// <summary>
        /// Sets only the code, leaving the base message to its parameterless default.
        /// </summary>
        public CamsException(Code code)
        {
            this.code = code;
        }
        public CamsException(string summary, Code code)
            : base(summary)
        {
            this.code = code;
        }
        public CamsException(string summary, string detail, Code code)
            : base(summary, detail)
        {
            this.code = code;
        }
        public CamsException(string summary, Exception exc, Code code)
            : base(summary, exc)
        {
            this.code = code;
        }
        public CamsException(string summary, string detail, Exception exc, Code code)
            : base(summary, detail, exc)
        {
            this.code = code;
        }

        public Code ErrorCode { get { return code;} }
    }
}
