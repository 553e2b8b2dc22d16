/*
 * Serializable exception with no members beyond two constructors: a parameterless one, and the
 * protected one that deserialization calls to rebuild an instance.
 */
using System;
using System.Security;
using System.Runtime.Serialization;
using System.Runtime.ConstrainedExecution;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
