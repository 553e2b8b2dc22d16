/*
 * Pairs a deserialized payload with an error text and classifies the error by searching that text
 * for fixed phrases. Data and ErrorDescription are set only by the constructor.
 */
using System;

namespace safekey.run.Protocol
{
    public struct Result<T>
    {
        public T Data { get; private set; }

        public String ErrorDescription { get; private set; }
        
        public Boolean IsSuccessful
        {
            // A payload equal to its type's default, such as zero for a number, counts as
            // unsuccessful even when it is present.
            get { return Data != null && !Data.Equals(default(T)); }
        }

        public Boolean IsError
        {
            // Blank or whitespace-only descriptions are not errors.
            get { return !String.IsNullOrWhiteSpace(ErrorDescription); }
        }

        public ErrorType Type
        {
            get
            {
                if(!IsError)
                {
                    return ErrorType.NoError;
                }

                // The checks run in this order with case-sensitive Contains, so a text containing
                // both Session and No data is reported as SessionExpired.
                if(ErrorDescription.Contains("Session"))
                {
                    return ErrorType.SessionExpired;
                }

                if(ErrorDescription.Contains("No data"))
                {
                    return ErrorType.NoData;
                }

                if(ErrorDescription.Contains("CRC not valid"))
                {
                    return ErrorType.CrcNotValid;
                }

                if(ErrorDescription.Contains("This code is already exists"))
                {
                    return ErrorType.CodeExists;
                }

                return ErrorType.Unknown;
            }
        }
        
        public Result(T data, String error)
        {
            Data = data;
            ErrorDescription = error;
        }
    }
}
